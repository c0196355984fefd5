/*
 * Drives the main menu scene. Each test sets the saved coins, loads main and presses the manager's
 * buttons or keys, then reads labels, prefs, panel visibility and the ad names printed to the
 * console. The cases cover the first open, browsing heads and weapons with wrap-round, buying with
 * coins or through an ad when coins fall short, the gold ad, the daily gold popup with its
 * three-offer limit, starting the fight, and the debug keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    gameManageMain Open(int coins)
    {
        PlayerPrefs.SetInt("coin", coins);
        Load("main");
        return Find<gameManageMain>();
    }

    [Fact]
    public void OpenShowsSaveOwnedStartItemsAdAndBobbingPreview()
    {
        gameManageMain m = Open(50);
        Assert.Equal("50", Text("coinText"));
        // Opening grants head0 and wq0 and puts them in use, with HPbody[0] = 100 and atkWq[0] = 5
        // on the labels.
        Assert.Equal(1, Pref("body0"));
        Assert.Equal(1, Pref("wq0"));
        Assert.Equal(("血量: 100", "伤害: 5", "使用中", "使用中"), (Text("HPbodyText"), Text("atkWqText"), Text("btnBuyText_body"), Text("btnBuyText_wq")));
        Assert.Equal("head0", m.bodyImage.sprite.name);
        Assert.Contains("PlatformCustom", ads.ToString());
        Vector3 start = m.player.position;
        bool fell = false, rose = false;
        // Over 300 frames the preview must sink more than 1 below its start and come back within
        // 0.5 of it, never straying 1.5 away.
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            fell |= m.player.position.y < start.y - 1;
            rose |= fell && m.player.position.y > start.y - 0.5f;
            Assert.True(Vector3.Distance(m.player.position, start) < 1.5f);
        }
        Assert.True(fell && rose);
    }

    [Fact]
    public void BrowseHeadsWrapsRoundWithPriceLabelAndAdBadge()
    {
        gameManageMain m = Open(150);
        Click(m.btnBodyNext);
        // With 150 coins, head1 at price 100 is affordable, so the buy label shows and bodyObj
        // stays hidden; head2 at 300 is not, so bodyObj shows with the free label.
        Assert.Equal(("100", "血量: 150", "购买", false), (Text("pieceText_body"), Text("HPbodyText"), Text("btnBuyText_body"), Showing("bodyObj")));
        Assert.Equal("head1", Named("icon").GetComponent<Image>().sprite.name);
        Click(m.btnBodyNext);
        Assert.Equal(("300", "免费获得", true), (Text("pieceText_body"), Text("btnBuyText_body"), Showing("bodyObj")));
        Click(m.btnBodyNext);
        // A third step wraps to head0, which is owned and in use; its price text is hidden, so
        // Text gives null.
        Assert.Equal(("head0", "使用中", null), (m.bodyImage.sprite.name, Text("btnBuyText_body"), Text("pieceText_body")));
        Click(m.btnBodyPrevious);
        // Previous from head0 wraps to head2.
        Assert.Equal("head2", m.bodyImage.sprite.name);
    }

    [Fact]
    public void BuyHeadWithCoinsWithAdOrPutOwnedInUse()
    {
        gameManageMain m = Open(150);
        Click(m.btnBodyNext);
        Click(m.btnBuy_body);
        // 150 - 100 leaves 50; the head is owned, put in use, and the success text shows.
        Assert.Equal(("50", 50, 1, 1, "购买成功", "使用中"), (Text("coinText"), Pref("coin"), Pref("body1"), Pref("bodyUse"), Text("succesText"), Text("btnBuyText_body")));
        Click(m.btnBodyNext);
        // 50 coins cannot pay 300, so the PlatformSquare ad gives head2 free and puts it in use,
        // with coins unchanged.
        Click(m.btnBuy_body);
        Assert.Contains("PlatformSquare", ads.ToString());
        Assert.Equal((50, 1, 2, false), (Pref("coin"), Pref("body2"), Pref("bodyUse"), Showing("bodyObj")));
        Click(m.btnBodyPrevious);
        Assert.Equal("使用", Text("btnBuyText_body"));
        // An owned head that is not in use shows the use label; one click puts it back in use.
        Click(m.btnBuy_body);
        Assert.Equal((1, "使用中"), (Pref("bodyUse"), Text("btnBuyText_body")));
    }

    [Fact]
    public void BrowseWeaponsReplacesHingedPreviewAndWrapsRound()
    {
        gameManageMain m = Open(0);
        Click(m.btnWqNext);
        // Only one wq-tagged object exists after a step, so the old preview has been replaced; the
        // new one is hinged to the player at the player's position.
        GameObject[] shown = Engine.live.FindAll(g => g.tag == "wq").ToArray();
        Assert.Equal("wq1(Clone)", Assert.Single(shown).name);
        Assert.Same(m.player.GetComponent<Rigidbody>(), shown[0].GetComponent<HingeJoint>().connectedBody);
        Assert.Equal(m.player.position, shown[0].transform.position);
        // With 0 coins, wq1 at 150 shows the free label and the wqObj badge.
        Assert.Equal(("150", "伤害: 10", "免费获得", true), (Text("pieceText_wq"), Text("atkWqText"), Text("btnBuyText_wq"), Showing("wqObj")));
        Assert.Equal("icon1", Named("wq").transform.Find("icon").GetComponent<Image>().sprite.name);
        Click(m.btnWqPrevious);
        // Two steps back from wq1 wrap past wq0 to wq2.
        Click(m.btnWqPrevious);
        Assert.Equal("wq2(Clone)", Assert.Single(Engine.live.FindAll(g => g.tag == "wq")).name);
    }

    [Fact]
    public void BuyWeaponWithCoinsWithAdOrPutOwnedInUse()
    {
        gameManageMain m = Open(200);
        Click(m.btnWqNext);
        Click(m.btnBuy_wq);
        Assert.Equal((50, 1, 1, "购买成功", "使用中"), (Pref("coin"), Pref("wq1"), Pref("wqUse"), Text("succesText"), Text("btnBuyText_wq")));
        Click(m.btnWqNext);
        // wq2 costs 400, more than the 50 left after 200 - 150, so the PlatformFloater ad gives it
        // free.
        Click(m.btnBuy_wq);
        Assert.Contains("PlatformFloater", ads.ToString());
        Assert.Equal((50, 1, 2, false), (Pref("coin"), Pref("wq2"), Pref("wqUse"), Showing("wqObj")));
        // Next wraps to wq0, owned since the first open, so one click puts it in use.
        Click(m.btnWqNext);
        Click(m.btnBuy_wq);
        Assert.Equal((0, "使用中"), (Pref("wqUse"), Text("btnBuyText_wq")));
    }

    [Fact]
    public void GoldAdGivesTenCoins()
    {
        gameManageMain m = Open(5);
        Click(m.btnGoldAd);
        Assert.Contains("NativeAdEntrance", ads.ToString());
        // The gold ad adds 10: 5 becomes 15.
        Assert.Equal(("15", 15), (Text("coinText"), Pref("coin")));
    }

    [Fact]
    public void DailyGoldOnFirstMenuOfARun()
    {
        PlatformControl.gameFirstMain = true;
        gameManageMain m = Open(0);
        Assert.True(Showing("mainGoldUI"));
        Click(m.mainGoldBtn);
        Assert.Contains("PlatformDissolve", ads.ToString());
        Assert.Equal(("20", 20, false), (Text("coinText"), Pref("coin"), Showing("mainGoldUI")));
        Assert.InRange(UntilNext("NEXT_TIME").TotalHours, 23.9, 24);
        // Even with the wait cleared, a second load in the same run shows no popup.
        PlayerPrefs.SetString("NEXT_TIME", "0");
        Load("main");
        Assert.False(Showing("mainGoldUI"));
    }

    [Fact]
    public void DailyGoldAtMostThreeTimesThenWaits24Hours()
    {
        PlayerPrefs.SetInt("MAINREWARDCOUNT", 2);
        PlatformControl.gameFirstMain = true;
        gameManageMain m = Open(0);
        Assert.True(Showing("mainGoldUI"));
        // Showing the third offer already sets the 24-hour wait; hiding it pays nothing, and the
        // wait keeps the popup closed on the next first menu.
        Assert.InRange(UntilNext("NEXT_TIME").TotalHours, 23.9, 24);
        Click(m.mainGoldHide);
        Assert.Equal((false, 0), (Showing("mainGoldUI"), Pref("coin")));
        PlatformControl.gameFirstMain = true;
        Load("main");
        Assert.False(Showing("mainGoldUI"));
    }

    [Fact]
    public void PlayLoadsTheFight()
    {
        Click(Open(0).btnPlay);
        Assert.Equal("game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapeQuitsOnAndroidOnly()
    {
        Open(0);
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Frame();
        // The base class sets LinuxPlayer, where Escape does nothing; on Android, Escape quits.
        Assert.False(Application.quit);
        Application.platform = RuntimePlatform.Android;
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Application.quit);
    }

    [Fact]
    public void InsertAddsCoinsDeleteClearsTheSave()
    {
        Open(7);
        Input.keysDown.Add(KeyCode.Insert);
        Engine.Frame();
        // Insert adds 1000, taking 7 to 1007; Delete wipes the whole save, owned head0 included.
        Assert.Equal(1007, Pref("coin"));
        Input.keysDown.Add(KeyCode.Delete);
        Engine.Frame();
        Assert.Equal((0, 0), (Pref("coin"), Pref("body0")));
    }
}
