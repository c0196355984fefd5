/*
 * Plays the fight scene frame by frame and checks its rules through saved prefs, live objects,
 * labels and the ad names written to the console. FirstEnemy loads the scene, lets one spawn
 * happen and then destroys the spawner, so a test works with exactly one enemy. Swing holds the
 * player's weapon on an enemy for one frame, then moves the player far away. The tests cover
 * spawning per level, enemy fire and melee, bullets against the player and the weapon, weapon
 * damage and kills, level completion, game over with its gold offer, revive, and pause.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FightTests : GameTest
{
    static playerControl Player => Find<playerControl>();
    static gameManage Manager => Find<gameManage>();
    static GameObject Weapon => Engine.live.Find(g => g.tag == "wq");
    static int Count(string name) => Engine.live.Count(g => g.name == name);

    // 开局，等第一个敌人出来，之后不再出敌人
    static enemy FirstEnemy()
    {
        Load("game");
        // With createCD 1, 1.1 seconds allows exactly one spawn before the spawner is removed.
        Engine.Run(1.1f);
        UnityEngine.Object.Destroy(Find<create>().gameObject);
        return Assert.Single(Enemies());
    }

    // 把玩家放到敌人下方，让武器碰到敌人
    static void Swing(enemy e)
    {
        // Putting the player 1.5 below the enemy puts the blade's centre on it; the second frame
        // at y -15 pulls the blade clear so it stops touching.
        Player.transform.position = e.transform.position - new Vector3(0, 1.5f, 0);
        Engine.Frame();
        Player.transform.position = new Vector3(0, -15, 0);
        Engine.Frame();
    }

    [Fact]
    public void LevelStartSpawnsTheLevelsEnemiesAndDressesThePlayer()
    {
        PlayerPrefs.SetInt("coin", 30);
        PlayerPrefs.SetInt("bodyUse", 1);
        PlayerPrefs.SetInt("wqUse", 2);
        Load("game");
        Assert.Equal(("关卡 1", 1, "30", 2), (Text("levelText"), Pref("level"), Text("coinText"), Manager.enemyCount));
        // bodyUse 1 selects head1 with HPbody[1] = 150.
        Assert.Equal((150f, "head1"), (Player.HP, Player.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(("wq2(Clone)", null), (Weapon.name, Weapon.transform.parent));
        Assert.Same(Player.GetComponent<Rigidbody>(), Weapon.GetComponent<HingeJoint>().connectedBody);
        for (int i = 1; i <= 2; i++)
        {
            // Each 1.02 s pass covers one spawn at createCD 1, and each new enemy appears about 25
            // units from the centre on x.
            Engine.Run(1.02f);
            Assert.Equal(i, Enemies().Length);
            Assert.InRange(Math.Abs(Enemies()[i - 1].transform.position.x), 24.9f, 25f);
        }
        Engine.Run(2);
        Assert.Equal(2, Enemies().Length);
    }

    [Fact]
    public void LastEnemyOfALevelIsItsStrongestType()
    {
        PlayerPrefs.SetInt("level", 3);
        PlayerPrefs.SetInt("bodyUse", 2);
        Load("game");
        Engine.Run(6.1f);
        string[] names = Enemies().Select(e => e.gameObject.name).ToArray();
        Assert.Equal(6, names.Length);
        Assert.Equal("enemy2(Clone)", names[5]);
        Assert.DoesNotContain("enemy2(Clone)", names.Take(5));
    }

    [Fact]
    public void EnemiesTrailThePlayerAndFireBurstsEveryAtkCD()
    {
        enemy e = FirstEnemy();
        smoothFollow point = Find<smoothFollow>();
        Assert.Same(Player.transform, point.target);
        Player.transform.position = new Vector3(0, 4, 0);
        Engine.Run(0.2f);
        Assert.InRange(point.transform.position.y, 0.1f, 3.9f);
        // Waits at most 500 frames for the first burst, which comes only once the trailing point
        // is within atkDist of the enemy.
        for (int i = 0; i < 500 && Count("FX/FX_fire(Clone)") == 0; i++) Engine.Frame();
        Assert.True(Vector3.Distance(point.transform.position, e.transform.position) < e.atkDist);
        Engine.Run(0.3f);
        // Worked timing: a burst fires 2 shots 0.2 s apart, so after 0.3 s both fire effects and
        // both bullets exist. At 2.8 s the effects are gone, and by 3.3 s the next burst, due
        // after atkCD 3, has fired both again.
        Assert.Equal((2, 2), (Count("FX/FX_fire(Clone)"), Count("bullet(Clone)")));
        Engine.Run(2.5f);
        Assert.Equal(0, Count("FX/FX_fire(Clone)"));
        Engine.Run(0.5f);
        Assert.Equal(2, Count("FX/FX_fire(Clone)"));
    }

    [Fact]
    public void BulletHurtsThePlayerOrIsStoppedByTheWeapon()
    {
        Load("game");
        GameObject prefab = Find<create>().enemyForLevel[0].GetComponent<enemy>().bullet;
        // At y 1.5 the bullet runs into the blade and the weapon stops it. At y 0 it reaches the
        // player, who drops to 100 - 6 = 94 and sees hitUI.
        foreach (float y in new[] { 1.5f, 0f })
        {
            // Starting 5 units to the right at speed 10, the bullet is still moving straight left
            // at 0.4 s and is gone by 0.6 s.
            GameObject shot = UnityEngine.Object.Instantiate(prefab, new Vector3(5, y, 0), Quaternion.LookRotation(Vector3.left));
            shot.GetComponent<bullet>().atkCount = 6;
            Engine.Run(0.4f);
            Assert.True(shot.transform.position.x < 5 && shot.transform.position.y == y);
            Engine.Run(0.2f);
            Assert.False(shot);
            Assert.Equal(y == 0 ? 94 : 100, Player.HP);
            Assert.Equal(y == 0, Showing("hitUI"));
            Assert.Equal(1, Count("FX/FX_hit(Clone)"));
            Engine.Run(2);
        }
    }

    [Fact]
    public void MeleeEnemyHurtsOnContactAtMostOncePer0_2s()
    {
        Load("game");
        GameObject melee = UnityEngine.Object.Instantiate(Find<create>().enemyForLevel[2], new Vector3(0.8f, 0, 0), Quaternion.identity);
        // Contact deals 10. The first touch gives 90, a second touch about 0.04 s later is
        // ignored, and one 0.24 s after that lands, giving 80.
        float[] expected = { 90, 90, 80 };
        for (int i = 0; i < 3; i++)
        {
            melee.transform.position = new Vector3(0.8f, 0, 0);
            Engine.Frame();
            Assert.Equal(expected[i], Player.HP);
            melee.transform.position = new Vector3(10, 0, 0);
            Engine.Run(i == 0 ? 0.04f : 0.24f);
        }
    }

    [Fact]
    public void DragMovesThePlayerAndWeaponHitsKillEnemies()
    {
        enemy e = FirstEnemy();
        Input.mouseHeld = true;
        Input.mousePosition = new Vector3(1000, 360, 0);
        Engine.Run(0.5f);
        Input.mouseHeld = false;
        Assert.True(Player.transform.position.x > 1);
        Assert.Equal(Player.transform.position, Weapon.transform.position);

        Player.transform.position = e.transform.position - new Vector3(0, 1.5f, 0);
        Engine.Frame();
        // Damage is the weapon's speed / 5 plus wq0's 5; at speed 10, an enemy with 10 HP would be
        // left with 3.
        Assert.Equal(10 - (Weapon.GetComponent<Rigidbody>().velocity.magnitude / 5 + 5), e.HP, 3);
        Assert.Equal(2, GUI.drawn.Count);
        Player.transform.position = new Vector3(0, -15, 0);
        Engine.Frame();
        float left = e.HP;
        Swing(e);
        // A swing straight after the first leaves HP unchanged; the swing after the 1.5 s wait
        // kills the enemy.
        Assert.Equal(left, e.HP);
        Engine.Run(1.5f);
        Assert.Empty(GUI.drawn);

        Swing(e);
        Assert.False(e.gameObject);
        // Death leaves one die effect, one jls and coinCount 5 coins, and adds 5 to both the save
        // and the label.
        Assert.Equal((1, 1, 5), (Count("FX/FX_die(Clone)"), Count("jls(Clone)"), Count("coin(Clone)")));
        Assert.Equal((5, "5"), (Pref("coin"), Text("coinText")));
        Engine.Run(0.1f);
        Assert.All(Engine.live.FindAll(g => g.name == "coin(Clone)"), c => Assert.True(c.GetComponent<Rigidbody>().velocity.magnitude > 3));
    }

    [Fact]
    public void KillingAllEnemiesCompletesTheLevel()
    {
        Load("game");
        Engine.Run(2.04f);
        foreach (enemy e in Enemies())
            for (int i = 0; i < 5 && e.gameObject; i++)
            {
                Swing(e);
                Engine.Run(0.2f);
            }
        Assert.True(Showing("levelCompleteUI"));
        Assert.Contains("PlatformCoin", ads.ToString());
        Assert.Equal(2, Pref("level"));
        Engine.Run(2);
        Assert.Equal(("关卡 2", 4, false), (Text("levelText"), Manager.enemyCount, Showing("levelCompleteUI")));
    }

    [Fact]
    public void HitsFlashAndDeathEndsTheGameOnceWithGoldOffer()
    {
        Load("game");
        Player.HPdown(6);
        Assert.Equal((94f, true, false), (Player.HP, Showing("hitUI"), Showing("gameOverUI")));
        // 94 more damage reaches 0 and ends the game; the extra 5 after death must not end it
        // again, so the reward count stays 1.
        Player.HPdown(94);
        Player.HPdown(5);
        Assert.Equal((0f, true, true, 1), (Time.timeScale, Showing("gameOverUI"), Showing("gameGoldUI"), Pref("GAMEREWARDCOUNT")));
        Click(Manager.gameGoldBtn);
        Assert.Contains("PlatformDissolve", ads.ToString());
        Assert.Equal((20, "20", false), (Pref("coin"), Text("coinText"), Showing("gameGoldUI")));
        Assert.InRange(UntilNext("GAME_NEXT_TIME").TotalHours, 23.9, 24);
    }

    [Fact]
    public void GameGoldAtMostThreeTimesThenWaits24Hours()
    {
        // A count of 2 allows one last offer, which already sets the 24-hour wait; after a reload
        // the offer does not come back.
        PlayerPrefs.SetInt("GAMEREWARDCOUNT", 2);
        Load("game");
        Player.HPdown(100);
        Assert.True(Showing("gameGoldUI"));
        Assert.InRange(UntilNext("GAME_NEXT_TIME").TotalHours, 23.9, 24);
        Click(Manager.gameGoldHide);
        Assert.Equal((false, 0), (Showing("gameGoldUI"), Pref("coin")));
        // Game over left timeScale at 0, and the constructor resets it only once per test.
        Time.timeScale = 1;
        Load("game");
        Player.HPdown(100);
        Assert.Equal((true, false), (Showing("gameOverUI"), Showing("gameGoldUI")));
    }

    [Fact]
    public void ReviveRestoresTimeAndFullHP()
    {
        Load("game");
        Player.HPdown(100);
        Click(Manager.btnRestart);
        Assert.Contains("PlatformGrid", ads.ToString());
        Assert.Equal((false, 1f, 100f, false), (Showing("gameOverUI"), Time.timeScale, Player.HP, Manager.IsRestart));
        Player.HPdown(100);
        Assert.Equal((true, 0f), (Showing("gameOverUI"), Time.timeScale));
    }

    [Fact]
    public void PauseResumeAndBackToMenu()
    {
        enemy e = FirstEnemy();
        Click(Manager.btnPause);
        Assert.Contains("PlatformLabel", ads.ToString());
        Vector3 at = e.transform.position;
        Engine.Run(1);
        Assert.Equal((0f, at), (Time.timeScale, e.transform.position));
        Click(Manager.btnResume);
        Engine.Run(0.1f);
        Assert.NotEqual(at, e.transform.position);
        Click(Manager.btnMain);
        Assert.Equal(("main", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
    }
}
