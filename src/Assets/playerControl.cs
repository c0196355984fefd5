/*
 * Pushes this body toward the held pointer in each physics step and tracks HP, reporting hits and
 * game over to the gameManage object. Start takes the head and weapon indices from PlayerPrefs,
 * sets HP and the sprite, and hinges a copy of the weapon to this body; Update refills HP when
 * gm.IsRestart is raised.
 */
using UnityEngine;

public class playerControl : MonoBehaviour
{
    public float forceCount;//拖动的力量
    public Sprite[] body;//人头
    public float[] HPbody;
    public GameObject[] wq;//武器

    [HideInInspector]
    public float HP;

    gameManage gm;
    Rigidbody rig;
    Camera cameraMain;
    bool gameOverDO;

    void Start()
    {
        gm = GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>();
        rig = GetComponent<Rigidbody>();
        cameraMain = GameObject.FindGameObjectWithTag("camera").GetComponent<Camera>();

        int bodyNum = PlayerPrefs.GetInt("bodyUse");//使用中的人头
        // An unset bodyUse reads as 0, so body and HPbody need an entry at index 0.
        HP = HPbody[bodyNum];
        GetComponent<SpriteRenderer>().sprite = body[bodyNum];

        //使用中的武器，用铰链连在玩家身上
        GameObject wqTemp = Instantiate(wq[PlayerPrefs.GetInt("wqUse")], transform.position, transform.rotation);
        wqTemp.transform.eulerAngles += new Vector3(0, 90, 0);
        wqTemp.GetComponent<HingeJoint>().connectedBody = rig;
    }

    private void FixedUpdate()
    {
        if (Input.GetMouseButton(0))//按住拖动，朝手指方向用力
        {
            Vector3 dir = Input.mousePosition - cameraMain.WorldToScreenPoint(transform.position);
            rig.AddForce(dir.normalized * forceCount);
        }
    }

    void Update()
    {
        if (gm.IsRestart)//复活，血量回满
        {
            HP = HPbody[PlayerPrefs.GetInt("bodyUse")];
            gm.IsRestart = false;
            gameOverDO = false;
        }
    }

    public void HPdown(float atkCount)
    {
        HP -= atkCount;
        gm.hit();
        // gameOverDO makes gameOver run once per life while hits keep arriving; Update clears it
        // on restart.
        if (HP <= 0 && !gameOverDO)
        {
            gameOverDO = true;
            Time.timeScale = 0;
            gm.gameOver();
        }
    }
}
