/*
 * Drives an enemy that chases and shoots the Player-tagged object and takes damage from wq-tagged
 * collisions. Start copies HP into HPshow and spawns a targetPoint whose smoothFollow is given the
 * player. Each physics step the enemy faces that point, is pinned to z = 0, and either pushes
 * forward or, within atkDist, fires bursts every atkCD. Hits count at most once per 0.2 s, and at
 * zero HP Die spawns effects and coins, reports to gameManage and destroys the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemy : MonoBehaviour
{
    public float HP;
    public float atkDist;//攻击距离
    public float atkCD;//攻击时间
    public float atkCD2;//连续两发子弹的时间
    public GameObject bullet;
    public int fireCount;
    public float forceCount;
    public int coinCount;
    public float smoothFollowTime;

    public float atkCount_bullet = 6;//子弹的伤害

    float timeTemp;
    Transform targetPoint;
    Rigidbody rig;
    Vector3 pos;
    Transform player;
    gameManage gm;
    bool gameOverDO;
    bool hitDO;
    void Start()
    {
        gm = GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>();
        GetComponent<HPshow>().HP = HP;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        // Aiming and the range check use this spawned point rather than the player itself; its
        // smoothFollow receives smoothFollowTime and the player as target.
        targetPoint = Instantiate(Resources.Load("targetPoint") as GameObject,player.position,Quaternion.identity).transform;
        targetPoint.gameObject.GetComponent<smoothFollow>().smoothTime = smoothFollowTime;
        targetPoint.gameObject.GetComponent<smoothFollow>().target = player;
        rig = GetComponent<Rigidbody>();
    }
    private void FixedUpdate()
    {
        
        //调整敌人方向，朝向判定点
        transform.rotation = Quaternion.LookRotation(targetPoint.position - transform.position);

        
        // Pinning z keeps the enemy on the play plane after physics forces act on it.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);


        if (Vector3.Distance(targetPoint.position, transform.position) >= atkDist)//看敌人与玩家的距离，是否大于可攻击范围，大于的话就靠近
        {
            rig.AddRelativeForce(Vector3.forward * forceCount);
        }
        else//小于的话停止前进，开始射击
        {
            // An unassigned bullet prefab disables shooting. timeTemp holds the earliest time the
            // next burst may start.
            if (bullet&&Time.time>timeTemp)
            {
                timeTemp = Time.time + atkCD;
                StartCoroutine(fire());
            }
        }
    }

    IEnumerator fire()
    {
        // A burst is fireCount shots atkCD2 apart: with fireCount 3 and atkCD2 0.1 the last shot
        // leaves 0.2 s after the first, while the next burst is timed atkCD from this burst's
        // start.
        for (int i = 0; i < fireCount; i++)
        {
            GameObject bullet_temp = Instantiate(bullet, transform.position, transform.rotation);
            bullet_temp.GetComponent<bullet>().atkCount = atkCount_bullet;
            Instantiate(Resources.Load("FX/FX_fire") as GameObject, transform.position, transform.rotation);
            yield return new WaitForSeconds(atkCD2);
        }
    }

    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.tag == "wq" && !hitDO)
        {
            
            

            // Damage is the weapon's speed divided by 5 plus atkCount from the wq component on its
            // root: speed 20 and atkCount 10 give 14.
            float atkCount = collisionInfo.gameObject.GetComponent<Rigidbody>().velocity.magnitude/5f;

            atkCount += FindUpParent(collisionInfo.transform).gameObject.GetComponent<wq>().atkCount;

            // HPshow's HP and this HP are lowered by the same amount, so both stay in step.
            GetComponent<HPshow>().hit(atkCount);

            HP -= atkCount;
            if (HP <= 0)
            {
                // gameOverDO makes Die, the death count and niceHit run only once for this enemy.
                if (!gameOverDO)
                {
                    Die();
                    gm.enemyDie();
                    gameOverDO = true;
                    gm.niceHit();
                }
                
            }

            Vector3 pos = collisionInfo.contacts[0].point;//获取碰撞点
            Instantiate(Resources.Load("FX/FX_hit") as GameObject,pos, Quaternion.identity);
            // hitDO ignores further wq collisions for 0.2 s, so one contact is not counted
            // repeatedly.
            hitDO = true;
            StartCoroutine(waitHitDO());
        }
    }

    void Die()
    {
        Instantiate(Resources.Load("FX/FX_die") as GameObject, transform.position, Quaternion.identity);

        Instantiate(Resources.Load("jls") as GameObject, transform.position, Quaternion.identity);//jls

        // Coins are credited at once through gameManage, separately from the coin objects spawned
        // below.
        gm.coinAdd(coinCount);
        for (int i = 0; i < coinCount; i++)
        {
            Instantiate(Resources.Load("coin") as GameObject, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }

    IEnumerator waitHitDO()
    {
        yield return new WaitForSeconds(0.2f);
        hitDO = false;
    }

    /// <summary>
    /// Follows parent links up to the hierarchy root and returns the given transform itself when it
    /// has no parent.
    /// </summary>
    Transform FindUpParent(Transform zi)
    {
        if (zi.parent == null)
        {
            return zi;
        }
        else
        {
            return FindUpParent(zi.parent);
        }
    }
}
