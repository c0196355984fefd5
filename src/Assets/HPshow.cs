/*
 * Draws a floating health bar above the object for 1.5 seconds after each hit that leaves it
 * alive. HP is set by the owner before a short start delay, and that value then becomes the
 * full-health total. hit lowers HP and starts the display timer. OnGUI projects a point above the
 * object through the camera tagged "camera" and draws a black bar with a red fill sized by HP over
 * the total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HPshow : MonoBehaviour//血量显示
{
    [HideInInspector]
    public float HP = 100;//实际血量

    float HPAll;//总血量
    bool bloodPlayDO;//显示血量条时间

    GameObject cameraOBJ;//血条使用摄像机来位置设定

    public Texture2D blood_red;//显示血条血量图片
    public Texture2D blood_black;//显示血条失去血量图片



    void Start()
    {
        cameraOBJ = GameObject.FindGameObjectWithTag("camera");
        StartCoroutine(waitHP());
    }

    IEnumerator waitHP()
    {
        yield return new WaitForSeconds(0.1f);
        // Read 0.1 s after Start so that an HP assigned in another component's Start, as enemy
        // does, is the value recorded as the total rather than the default 100.
        HPAll = HP;
    }

    public void hit(float HPdown)
    {
        HP -= HPdown;
        if (HP>0)//防止血量小于0显示
        {
            bloodPlayDO = true;
            // Each hit starts its own timer, and whichever running timer ends first hides the bar.
            StartCoroutine(waitBloodPlay());
        }
    }

    IEnumerator waitBloodPlay()
    {
        yield return new WaitForSeconds(1.5f);
        bloodPlayDO = false;
    }


    void OnGUI()
    {
        if (bloodPlayDO)
        {
            //实时更新血量条位置
            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
            Vector2 pos2D = cameraOBJ.GetComponent<Camera>().WorldToScreenPoint(pos);
            // Screen points have their origin at the bottom left, while GUI rects start at the top
            // left, so y is flipped.
            pos2D = new Vector2(pos2D.x, Screen.height - pos2D.y);

            // Bar size grows with total health but is at least 100 units on a 1280 px wide screen:
            // HPAll 600 gives 150, so a 1920 px screen draws it 225 px wide and 22.5 px tall.
            float bloodSize = (HPAll / 4);
            if (bloodSize < 100)
            {
                bloodSize = 100;
            }

            float bloodWidth = Screen.width * bloodSize / 1280;
            float bloodHeight = bloodWidth / 10;


            if (HP < 0)
            {
                HP = 0;
            }
            // The red width is the HP share of the full width: 30 of 100 HP on a 150 px bar gives
            // 45 px.
            float bloodWidthDown = bloodWidth * HP / HPAll;
            GUI.DrawTexture(new Rect(pos2D.x - bloodWidth / 2, pos2D.y - bloodHeight, bloodWidth, bloodHeight), blood_black);
            GUI.DrawTexture(new Rect(pos2D.x - bloodWidth / 2, pos2D.y - bloodHeight, bloodWidthDown, bloodHeight), blood_red);
        }
    }
}
