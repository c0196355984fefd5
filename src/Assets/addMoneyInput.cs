/*
 * Debug keys over saved preferences: Delete wipes every PlayerPrefs entry, and Insert adds
 * coinAddCount to the integer stored under coinName, counting from 0 when that key is absent.
 */
using UnityEngine;

public class addMoneyInput : MonoBehaviour
{
    public string coinName = "coin";
    public int coinAddCount = 1000;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Delete))
        {

            PlayerPrefs.DeleteAll();//删除全部缓存
            return;
        }

        if (Input.GetKeyDown(KeyCode.Insert))
        {
            PlayerPrefs.SetInt(coinName, PlayerPrefs.GetInt(coinName) + coinAddCount);

        }
    }
}
