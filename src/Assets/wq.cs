using UnityEngine;

public class wq : MonoBehaviour//武器
{
    public float atkCount;//武器伤害
}
