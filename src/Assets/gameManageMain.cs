/*
 * Runs the main menu: a physics-driven character preview, the coin display, and two shop
 * carousels, one for bodies and one for weapons. Ownership is stored in preferences as 1 under
 * "body"+index and "wq"+index, and the selections under bodyUse and wqUse, with index 0 of each
 * granted on first run. check_body and check_wq redraw a carousel from its current index and run
 * after each index or ownership change. A purchase spends coins when enough are held; otherwise it
 * requests a platform event whose true result grants the item. A separate 24 h window limits the
 * main-menu coin offer to three showings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class gameManageMain : MonoBehaviour
{
    public Text coinText;
    public Text pieceText_body;
    public Text pieceText_wq;
    public Text succesText;
    public SpriteRenderer bodyImage;//人头显示

    public Sprite[] body;//人头
    public int[] pieceCount_body;
    public float[] HPbody;
    public GameObject[] wq;//武器
    public int[] pieceCount_wq;
    public Sprite[] wqIcon;
    public float[] atkWq;

    public Text HPbodyText;
    public Text atkWqText;

    public Text btnBuyText_body;
    public Text btnBuyText_wq;

    public GameObject bodyObj;//身体广告
    public GameObject wqObj;//武器广告

    public GameObject noMoneyUI;//没有钱弹窗
    public  GameObject mainGoldUI;//领取金币弹窗
    public GameObject goldAdBtn;//金币广告按钮

    [HideInInspector]
    public int coinCount = 0;

    public Transform player;
    public float forceCount;//力量
    Vector3 posTemp;
    Rigidbody rig;

    int wqNum = 0;//武器编号
    int bodyNum = 0;//人头编号

    GameObject wqTemp;

    void Start()
    {
        

        // posTemp anchors the area the preview is held in; the preview starts with an upward and a
        // leftward push.
        posTemp = player.position;
        rig = player.gameObject.GetComponent<Rigidbody>();
        rig.AddForce(Vector3.up*forceCount);
        rig.AddForce(Vector3.left * forceCount/3f);

        coinCount = PlayerPrefs.GetInt("coin");//获取保存的金币
        coinText.text = coinCount + "";//设置金钱

        bodyNum = PlayerPrefs.GetInt("bodyUse");//拿到角色使用中的是哪个
        wqNum = PlayerPrefs.GetInt("wqUse");//武器

        // GetInt returns 0 for missing keys, so 1 is the only owned marker, and item 0 is owned
        // from the start.
        if (PlayerPrefs.GetInt("body0") == 0)//初始人物，给它一个1，代表已经获得使用
        {
            PlayerPrefs.SetInt("body0",1);
        }

        if (PlayerPrefs.GetInt("wq0") == 0)//初始武器
        {
            PlayerPrefs.SetInt("wq0", 1);
        }

        // Runs after coinCount is loaded, because both checks compare it with prices.
        check_body();
        check_wq();

        // Hides both free-offer objects after the checks, overriding what they set, so neither
        // shows until the player changes the selection.
        bodyObj.SetActive(false);
        wqObj.SetActive(false);



        PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(InsterCallBack);
        PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformCustom);
    }


    public void InsterCallBack(bool result)
    {
        
    }

    private void FixedUpdate()
    {
        // Keeps the preview near its start: more than 1 unit off to either side brings a sideways
        // push of a third of forceCount back toward it, and dropping over 1 unit below brings an
        // upward push of forceCount.
        if (player.position.x>posTemp.x+1)
        {
            rig.AddForce(Vector3.left * forceCount / 3f);
        }
        else if (player.position.x < posTemp.x - 1)
        {
            rig.AddForce(Vector3.right * forceCount / 3f);
        }

        if (player.position.y<posTemp.y - 1)
        {
            rig.AddForce(Vector3.up* forceCount);
        }


          }

    public void btnPlay()
    {
        SceneManager.LoadScene("game");
    }

    public  void btnGoldAd()
    {//播放视频，获得金币奖励
        PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(goldCallBack);
        PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.NativeAdEntrance);
    }

    public void goldCallBack(bool result)
    {
        if (result)
        {
            // A true result adds 10 coins, saves them and shows the new total.
            coinCount += 10;
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = coinCount + "";//设置金钱
        }
    }

    public void mainGoldBtn()
    {
        PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(mainGoldCallBack);
        PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformDissolve);

        // The 24 h wait and count reset happen as soon as the request is made, whatever the
        // result; a true result in mainGoldCallBack resets them again.
        ResetNextRewardTime();
    }

    public void mainGoldCallBack(bool result)
    {
        if (result)
        {
            mainGoldUI.SetActive(false);
            coinCount += 20;
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = coinCount + "";//设置金钱

            ResetNextRewardTime();
        }
    }

    public void mainGoldHide()
    {
        mainGoldUI.SetActive(false);
    }

    public void btnBodyPrevious()
    {
        // Wraps around: previous from 0 goes to the last body, and next past the last goes back to
        // 0.
        bodyNum--;
        if (bodyNum < 0)
        {
            bodyNum = body.Length - 1;
        }
        check_body();
    }

    public void btnBodyNext()
    {
        bodyNum++;
        if (bodyNum > body.Length-1)
        {
            bodyNum = 0;
        }
        check_body();
    }

    public void btnBuy_body()
    {
        // Owned: choosing a body other than the one in use saves it as in use; choosing the one
        // already in use does nothing.
        if (PlayerPrefs.GetInt("body"+bodyNum)==1)
        {
            if (PlayerPrefs.GetInt("bodyUse") != bodyNum)
            {
                PlayerPrefs.SetInt("bodyUse", bodyNum);
                btnBuyText_body.text = "使用中";

            }
        }
        else
        {
            // Affordable: pay the price, save the coins, mark the body owned, flash the success
            // text and select it.
            if (coinCount>=pieceCount_body[bodyNum])
            {
                coinCount -= pieceCount_body[bodyNum];
                PlayerPrefs.SetInt("coin", coinCount);
                coinText.text = coinCount + "";//设置金钱

                PlayerPrefs.SetInt("body" + bodyNum, 1);

                succesText.text = "购买成功";
                // Turning the text off and then on makes it become active anew even when it is
                // already shown.
                succesText.gameObject.SetActive(false);
                succesText.gameObject.SetActive(true);

                pieceText_body.gameObject.SetActive(false);

                btnBuyText_body.text = "使用中";
                PlayerPrefs.SetInt("bodyUse", bodyNum);
            }
            else
            {
                // Unaffordable: the body is requested from the platform instead and granted in
                // bodyBuyCallBack.
                PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(bodyBuyCallBack);
                PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformSquare);
            }
        }
    }

    public void bodyBuyCallBack(bool result)
    {
        if (result)
        {
            // bodyNum is read when the result arrives, so the grant goes to whichever body is
            // shown at that moment.
            PlayerPrefs.SetInt("body" + bodyNum, 1);

            succesText.text = "购买成功";
            succesText.gameObject.SetActive(false);
            succesText.gameObject.SetActive(true);

            pieceText_body.gameObject.SetActive(false);

            btnBuyText_body.text = "使用中";
            PlayerPrefs.SetInt("bodyUse", bodyNum);

            bodyObj.SetActive(false);
        }
    }


    /// <summary>
    /// Redraws the body entry for bodyNum. An owned body shows the use label and hides the price.
    /// An unowned one shows the price with either the buy label, when coins cover it, or the
    /// free-get label with bodyObj shown. The body saved as in use overrides both with the in-use
    /// label. Example: 50 coins and price 80 on an unowned body give the free-get label with
    /// bodyObj shown.
    /// </summary>
    void check_body()
    {
        bodyImage.sprite = body[bodyNum];

        // The icon is found as a child named icon under the price text's parent.
        pieceText_body.transform.parent.Find("icon").gameObject.GetComponent<Image>().sprite= body[bodyNum];
        pieceText_body.text = pieceCount_body[bodyNum]+"";

        HPbodyText.text = "血量: "+ HPbody[bodyNum];
        

        if (PlayerPrefs.GetInt("body" + bodyNum) == 1)//已经购买该人物
        {
            pieceText_body.gameObject.SetActive(false);
            btnBuyText_body.text = "使用";
            bodyObj.SetActive(false);
        }
        else//还没购买该人物
        {
            pieceText_body.gameObject.SetActive(true);

            if (coinCount >= pieceCount_body[bodyNum])
            {
                btnBuyText_body.text = "购买";
                bodyObj.SetActive(false);
            }
            else
            {
                btnBuyText_body.text = "免费获得";
                bodyObj.SetActive(true);
            }
        }

        if (bodyNum == PlayerPrefs.GetInt("bodyUse"))
        {
            btnBuyText_body.text = "使用中";
            bodyObj.SetActive(false);
        }
    }

    public void btnWqPrevious()
    {
        wqNum--;
        if (wqNum < 0)
        {
            wqNum = wq.Length - 1;
        }
        check_wq();
    }

    public void btnWqNext()
    {
        wqNum++;
        if (wqNum > wq.Length - 1)
        {
            wqNum = 0;
        }
        check_wq();
    }

    public void btnBuy_wq()
    {
        if (PlayerPrefs.GetInt("wq" + wqNum) == 1)//已经购买
        {

            if (PlayerPrefs.GetInt("wqUse") != wqNum)//并且没有使用
            {
                // Choosing an owned weapon also hides wqObj, which the body path does not do.
                PlayerPrefs.SetInt("wqUse", wqNum);
                btnBuyText_wq.text = "使用中";
                wqObj.SetActive(false);



            }
        }
        else
        {


            if (coinCount >= pieceCount_wq[wqNum])
            {
                coinCount -= pieceCount_wq[wqNum];
                PlayerPrefs.SetInt("coin", coinCount);
                coinText.text = coinCount + "";//设置金钱

                PlayerPrefs.SetInt("wq" + wqNum, 1);//已经购买

                succesText.text = "购买成功";
                succesText.gameObject.SetActive(false);
                succesText.gameObject.SetActive(true);

                pieceText_wq.gameObject.SetActive(false);

                btnBuyText_wq.text = "使用中";
                PlayerPrefs.SetInt("wqUse", wqNum);
            }
            else
            {
                // Unaffordable: the weapon is requested from the platform instead and granted in
                // wqBuyCallBack.
                PlatformControl.Instance.sdkCallBack = new PlatformControl.ADSDKDelegate(wqBuyCallBack);
                PlatformControl.Instance.SDKCallBack((int)PlatformControl.ADSDKEventType.PlatformFloater);
            }
        }
    }


    public void wqBuyCallBack(bool result)
    {
        if (result)
        {
            // wqNum is read when the result arrives, so the grant goes to whichever weapon is
            // shown at that moment.
            PlayerPrefs.SetInt("wq" + wqNum, 1);//已经购买

            succesText.text = "购买成功";
            succesText.gameObject.SetActive(false);
            succesText.gameObject.SetActive(true);

            pieceText_wq.gameObject.SetActive(false);

            btnBuyText_wq.text = "使用中";
            PlayerPrefs.SetInt("wqUse", wqNum);

            wqObj.SetActive(false);
        }
    }

    void check_wq()//检查武器
    {
        //武器，方便玩家购买之后查看效果
        if (wqTemp)//先移除以前生成过的武器
        {
            Destroy(wqTemp);
        }
        // The preview weapon is rebuilt on each call: placed at the player, given the player's
        // parent, turned 90° about y, and hinged to the player's rigidbody so it moves with the
        // preview.
        wqTemp = Instantiate(wq[wqNum],player.position,player.rotation);
        wqTemp.transform.SetParent(player.parent);
        wqTemp.transform.eulerAngles += new Vector3(0,90,0);
        wqTemp.GetComponent<HingeJoint>().connectedBody = player.gameObject.GetComponent<Rigidbody>();

        // The icon is found as a child named icon under the price text's parent.
        pieceText_wq.transform.parent.Find("icon").gameObject.GetComponent<Image>().sprite = wqIcon[wqNum];
        pieceText_wq.text = pieceCount_wq[wqNum] + "";

        atkWqText.text = "伤害: " + atkWq[wqNum];

        // Labels follow the same precedence as check_body, with wqObj as the offer object.
        if (PlayerPrefs.GetInt("wq" + wqNum) == 1)//已经购买该武器
        {
            pieceText_wq.gameObject.SetActive(false);
            btnBuyText_wq.text = "使用";
            wqObj.SetActive(false);
        }
        else//还没购买该武器
        {
            pieceText_wq.gameObject.SetActive(true);

            if (coinCount >= pieceCount_wq[wqNum])
            {
                btnBuyText_wq.text = "购买";
                wqObj.SetActive(false);
            }
            else
            {
                btnBuyText_wq.text = "免费获得";
                wqObj.SetActive(true);
            }
        }

        if (wqNum ==PlayerPrefs.GetInt("wqUse"))
        {
            btnBuyText_wq.text = "使用中";
            wqObj.SetActive(false);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // On Android, Escape logs an error line and calls SDK.exitGame; on other platforms it
            // does nothing.
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.LogError("1111111");
                SDK.exitGame();
            }
            
        }
        if (PlatformControl.gameFirstMain)
        {
            // The flag is cleared on first read, so the offer check runs once each time it is set.
            PlatformControl.gameFirstMain = false;

            int count = PlayerPrefs.GetInt("MAINREWARDCOUNT");

            // Works like gameManage's game-over offer: while the wait has passed, up to three
            // showings, and the third restarts the 24 h wait.
            if (CanRewardNow()&&count<3)
            {
                PlayerPrefs.SetInt("MAINREWARDCOUNT",++count);

                if (count >= 3)
                {
                    ResetNextRewardTime();
                }
                mainGoldUI.SetActive(true);
            }
            
        }
    }

    #region 领取次数
    /// <summary>
    /// 当前需要更新领取时间
    /// </summary>
    public void ResetNextRewardTime()
    {

        // Uses its own keys, NEXT_TIME and MAINREWARDCOUNT, so the menu offer and the game-over
        // offer keep separate windows.
        var time = System.DateTime.Now.Add(new System.TimeSpan(24, 0, 0));
        NextRewardTime(time);

        PlayerPrefs.SetInt("MAINREWARDCOUNT",0);
    }

    /// <summary>
    /// 设置领取的时间
    /// </summary>
    private void NextRewardTime(System.DateTime time)
    {
        // The ToBinary text is read back through Convert.ToInt64 and FromBinary in
        // GetNextRewardTime.
        PlayerPrefs.SetString("NEXT_TIME", time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取目标领取的时间
    /// </summary>
    /// <returns></returns>
    private System.DateTime GetNextRewardTime()
    {
        var targetTime = PlayerPrefs.GetString("NEXT_TIME", string.Empty);
        if (!string.IsNullOrEmpty(targetTime))
        {
            long binary = System.Convert.ToInt64(targetTime);
            return System.DateTime.FromBinary(binary);
        }
        // With nothing stored, the reward is available immediately.
        return System.DateTime.Now;
    }

    /// <summary>
    /// 当前到达领取时间差
    /// </summary>
    public System.TimeSpan TimeUntilReward
    {
        get
        {
            // Negative once the stored time has passed.
            return GetNextRewardTime().Subtract(System.DateTime.Now);
        }
    }



    /// <summary>
    /// 是否到达领取的时间
    /// </summary>
    public bool CanRewardNow()
    {
        return TimeUntilReward <= System.TimeSpan.Zero;
    }

    #endregion
}
