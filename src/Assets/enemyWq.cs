/*
 * Damages a Player-tagged object by atkCount through playerControl.HPdown on collision, then
 * ignores all collisions for 0.2 s so one contact does not hit repeatedly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemyWq : MonoBehaviour
{
    public float atkCount;
    bool hitDO;

    void Start()
    {

    }

    void OnCollisionEnter(Collision other)
    {
        if (hitDO)
            return;
        if (other.gameObject.tag == "Player")
        {

            other.gameObject.GetComponent<playerControl>().HPdown(atkCount);

            hitDO = true;
            StartCoroutine(waitHitDO());
        }
    }

    IEnumerator waitHitDO()
    {
        yield return new WaitForSeconds(0.2f);
        hitDO = false;
    }
}
