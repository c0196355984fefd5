/*
 * Spawns one level's worth of enemies at createCD intervals. Start reads the saved level, writing
 * 1 when none is stored, and clamps it to the last index of enemyCountForLevel. It then tells the
 * gameManage object how many enemies to expect and starts the spawn coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class create : MonoBehaviour
{
    public int[] enemyCountForLevel;

    public float createCD;

    public GameObject[] enemyForLevel;

    int level;
    int levelTemp;
    void Start()
    {

        if (PlayerPrefs.GetInt("level") == 0)//没有记录关卡的话
        {
            PlayerPrefs.SetInt("level", 1);//设置保存关卡为1
        }
        level = PlayerPrefs.GetInt("level");//拿到关卡
        if (level >= enemyCountForLevel.Length)
        {
            level = enemyCountForLevel.Length - 1;
        }
        GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>().enemyCount = enemyCountForLevel[level];

        StartCoroutine(createEnemy());
        levelTemp = level;
    }

    IEnumerator createEnemy()
    {

        for (int i = 0; i < enemyCountForLevel[level]; i++)
        {
            yield return new WaitForSeconds(createCD);
            int x = 1;
            if (Random.Range(0, 100) > 50)
            {
                x = -1;
            }
            // x is -25 when the roll is 51 to 99, otherwise 25; y is a random integer from -20 to
            // 19 because the integer Range excludes its maximum.
            Vector3 pos = new Vector3(25 * x, Random.Range(-20, 20), 0);
            if(levelTemp>= enemyForLevel.Length)
            {
                levelTemp = enemyForLevel.Length;
            }
            // All enemies but the last are picked from indices 0 up to levelTemp - 2, since the
            // integer Range excludes its maximum, and the last uses index levelTemp - 1: at level
            // 3 the others come from 0–1 and the last from 2.
            if (i != enemyCountForLevel[level]-1)
            {
                Instantiate(enemyForLevel[Random.Range(0, levelTemp-1)], pos, Quaternion.identity);
            }
            else
            {
                Instantiate(enemyForLevel[levelTemp - 1], pos, Quaternion.identity);
            }
        }
    }
    void Update()
    {

    }
}
