/*
 * Destroys its GameObject eTime seconds after Start, 2 by default.
 */
using UnityEngine;

public class existTime : MonoBehaviour
{
    public float eTime = 2;
    void Start()
    {
        Destroy(gameObject, eTime);
    }
}
