/*
 * Each frame moves this object toward target by deltaTime/smoothTime of the remaining gap.
 */
using UnityEngine;

public class smoothFollow : MonoBehaviour//平滑跟随目标
{
    public Transform target;
    public float smoothTime;

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime / smoothTime);
    }
}
