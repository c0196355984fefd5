/*
 * Runs a game-scene session. It shows the saved level and coin total, then counts enemy deaths
 * until the number set by create is reached. At that point it advances the saved level and reloads
 * the scene after 2 s. coinCount is mirrored to the "coin" preference and to coinText. Button
 * handlers register a callback on PlatformControl.Instance, then call SDKCallBack with an event
 * type, and rewards apply only when that callback receives true. A 24 h window stored in
 * preferences limits the game-over coin offer to three showings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class gameManage : MonoBehaviour
{
    public GameObject gameOverUI;
    public GameObject gameGoldUI;//胜利墙
    public GameObject gameOverObj;
    public GameObject levelCompleteUI;

    public Text coinText;
    public Text reStartText;

    [HideInInspector]
    public int enemyCount;//敌人数量
    public Text levelText;

    public GameObject hitUI;

    int enemyDieCount;//死亡敌人数量

    int coinCount=0;//总金币
    public bool IsRestart;
    void Start()
    {
        int levelCount = PlayerPrefs.GetInt("level");//拿到关卡
        if (levelCount == 0)//没有的话则进入第一关
        {
            levelCount = 1;
            PlayerPrefs.SetInt("level",1);
        }
        levelText.text = "关卡 " + levelCount;

        coinCount = PlayerPrefs.GetInt("coin");
        coinText.text = coinCount + "";
    }

    public void gameGoldBtn()
    {
        PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(gameGoldCallBack);
        PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformDissolve);
    }


    public void gameGoldCallBack(bool result)
    {
        if (result)
        {
            gameGoldUI.SetActive(false);
            // A true result hides the offer, adds 20 coins, saves and shows them, and restarts the
            // 24 h wait, so the offer stays away until it passes.
            coinCount += 20;
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = coinCount + "";//设置金钱

            ResetNextRewardTime();
        }
    }

    public void gameGoldHide()
    {
        gameGoldUI.SetActive(false);
    }

    public void niceHit()
    {
    }
    IEnumerator waitNiceHit()
    {
        Time.timeScale = 0.5f;

        yield return  new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// 敌人死亡
    /// </summary>
    public void enemyDie()
    {
        enemyDieCount += 1;
        // create sets enemyCount in its Start; with enemyCount 5, the fifth call here completes
        // the level.
        if (enemyDieCount >= enemyCount)//杀死了所有敌人
        {
            levelCompleteUI.SetActive(true);
            // The saved level is raised before the reload, so create reads the new level when the
            // scene starts again.
            PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level") + 1);
           StartCoroutine(levelComplete());
            PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(winCallBack);
            PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformCoin);
        }
    }


    public void winCallBack(bool result)
    {

    }
    IEnumerator levelComplete()
    {
        yield return new WaitForSeconds(2);
        // Reloading the active scene rebuilds the level's objects, and create then spawns the next
        // level's enemies.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// 增加游戏内金币
    /// </summary>
    public void coinAdd(int count)
    {
        coinCount += count;
        PlayerPrefs.SetInt("coin", coinCount);
        coinText.text = coinCount + "";//设置金钱
    }

    /// <summary>
    /// 被击中之后的效果
    /// </summary>
    public void hit()
    {
        // Turning the object off first makes it become active anew even when it is still showing
        // from an earlier hit.
        hitUI.SetActive(false);
        hitUI.SetActive(true);
    }

    public void btnRestart()
    {
        PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(reStartCallBack);
        PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformGrid);
    }


    /// <summary>
    /// Success does not reload the scene; it only hides the game-over UI, resumes time and raises
    /// IsRestart.
    /// </summary>
    public void reStartCallBack(bool result)
    {
        if (result)
        {
            gameOverUI.SetActive(false);
            Time.timeScale = 1;

            IsRestart = true;
        }
    }

    public void btnPause()
    {
        // Time stops before the platform call; btnResume, btnMain and a successful restart set it
        // back to 1.
        Time.timeScale = 0;

        PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(pauseAdCallBack);
        PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformLabel);
    }
    
    public void pauseAdCallBack(bool result)
    {

    }

    public void btnResume()
    {
        Time.timeScale = 1;
    }

    public void btnMain()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void gameOver()
    {
        gameOverUI.SetActive(true);

        // GAMEREWARDCOUNT counts the offers shown in the current window. While the wait has
        // passed, each game over shows the coin offer and raises the count, and the third showing
        // restarts the 24 h wait and zeroes the count. So counts go 0→1→2→3 over three offers,
        // then no offer appears until 24 h later.
        int count = PlayerPrefs.GetInt("GAMEREWARDCOUNT");

        if (CanRewardNow()&&count<3)
        {
            PlayerPrefs.SetInt("GAMEREWARDCOUNT",++count);

            if (count >= 3)
            {
                ResetNextRewardTime();
            }
            gameGoldUI.SetActive(true);
        }
    }

    IEnumerator waitGameOver()
    {
        yield return new WaitForSeconds(1f);

        gameOverUI.SetActive(true);
    }


    #region 领取次数
    /// <summary>
    /// 当前需要更新领取时间
    /// </summary>
    public void ResetNextRewardTime()
    {

        // The next eligible time is 24 h from now in local time, and the show count restarts at 0.
        var time = System.DateTime.Now.Add(new System.TimeSpan(24, 0, 0));
        NextRewardTime(time);

        PlayerPrefs.SetInt("GAMEREWARDCOUNT",0);
    }

    /// <summary>
    /// 设置领取的时间
    /// </summary>
    private void NextRewardTime(System.DateTime time)
    {
        // Stored as ToBinary text, which keeps the DateTime kind, and written to disk at once.
        PlayerPrefs.SetString("GAME_NEXT_TIME", time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取目标领取的时间
    /// </summary>
    /// <returns></returns>
    private System.DateTime GetNextRewardTime()
    {
        var targetTime = PlayerPrefs.GetString("GAME_NEXT_TIME", string.Empty);
        if (!string.IsNullOrEmpty(targetTime))
        {
            long binary = System.Convert.ToInt64(targetTime);
            return System.DateTime.FromBinary(binary);
        }
        // With nothing stored the target is now, so the first check already allows a reward.
        return System.DateTime.Now;
    }

    /// <summary>
    /// 当前到达领取时间差
    /// </summary>
    public System.TimeSpan TimeUntilReward
    {
        get
        {
            return GetNextRewardTime().Subtract(System.DateTime.Now);
        }
    }



    /// <summary>
    /// 是否到达领取的时间
    /// </summary>
    public bool CanRewardNow()
    {
        // Zero or negative remaining time means the stored moment has passed.
        return TimeUntilReward <= System.TimeSpan.Zero;
    }

    #endregion
}
