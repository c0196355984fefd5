/*
 * Gives each spawned coin a random roll about z and, after 0.01 s, a push of 300 along its own
 * rotated up axis, which scatters coins in random directions in the plane.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class coin : MonoBehaviour
{
    void Start()
    {
        transform.eulerAngles += new Vector3(0, 0, Random.Range(0, 360));
        StartCoroutine(waitForce());
      
    }


    IEnumerator waitForce()
    {
        yield return new WaitForSeconds(0.01f);
        GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * 300);
    }
    void Update()
    {

    }
}
