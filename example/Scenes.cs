// The host's part in Unity's place: builds the scenes "main" and "game" in code, with their prefabs and inspector values; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Every panel made by Panel is added here. Both scene builders clear the list first, so after
    /// a load it holds only that scene's panels, in the order they were made.
    /// </summary>
    public static readonly List<GameObject> panels = new List<GameObject>();
    /// <summary>
    /// Set by each build to that scene's manager: gameManageMain for main, gameManage for game.
    /// </summary>
    public static MonoBehaviour buttons;//按钮调用的脚本

    /// <summary>
    /// Index i of HPbody belongs to head i and index i of atkWq to weapon i, so head1 gives 150 HP
    /// and wq2 deals 20; both scenes' managers share these arrays.
    /// </summary>
    static readonly float[] HPbody = { 100, 150, 250 };
    static readonly float[] atkWq = { 5, 10, 20 };
    static Sprite[] heads, icons;
    static GameObject[] weapons, enemies;
    static Texture2D bloodRed, bloodBlack;

    /// <summary>
    /// Maps the two scene names to their builders and makes the shared art and prefabs; both
    /// builders read the arrays filled here, so every later load reuses the same prefabs.
    /// </summary>
    public static void Register()
    {
        SceneManager.builders["main"] = BuildMain;
        SceneManager.builders["game"] = BuildGame;
        heads = new[] { new Sprite { name = "head0" }, new Sprite { name = "head1" }, new Sprite { name = "head2" } };
        icons = new[] { new Sprite { name = "icon0" }, new Sprite { name = "icon1" }, new Sprite { name = "icon2" } };
        bloodRed = new Texture2D { name = "blood_red" };
        bloodBlack = new Texture2D { name = "blood_black" };
        // One weapon prefab per damage value, named wq0 to wq2 and tagged wq, which the tests
        // search for to find the live weapon.
        weapons = new GameObject[atkWq.Length];
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i] = Prefab("wq" + i, "wq");
            weapons[i].AddComponent<Rigidbody>().useGravity = false;
            // The hinge gets no connectedBody here; in a loaded scene the tests find it joined to
            // the player's Rigidbody.
            weapons[i].AddComponent<HingeJoint>();
            // The blade's centre sits 1.5 above the weapon's origin, which is why the tests put
            // the player 1.5 below an enemy to land a hit.
            Collider blade = weapons[i].AddComponent<Collider>();
            blade.center = new Vector3(0, 1.5f, 0);
            blade.radius = 1;
            weapons[i].AddComponent<wq>().atkCount = atkWq[i];
        }
        // One bullet prefab serves both ranged enemies: speed 10, a trigger collider and an
        // existTime of 4.
        GameObject shot = Prefab("bullet");
        shot.AddComponent<bullet>().speed = 10;
        shot.AddComponent<Collider>().isTrigger = true;
        shot.AddComponent<existTime>().eTime = 4;
        // The arguments after the name are HP, bullet, shots per burst and coins dropped. enemy0
        // has 10 HP, fires 2 per burst and drops 5 coins; enemy2 has no bullet at all.
        enemies = new[] { Enemy("enemy0", 10, shot, 2, 5), Enemy("enemy1", 20, shot, 3, 10), Enemy("enemy2", 40, null, 0, 20) };
        // This overrides the atkDist of 8 set in Enemy. The enemyWq then deals 10 on contact,
        // taking the player from 100 to 90.
        enemies[2].GetComponent<enemy>().atkDist = 0;//近战：一直冲向玩家
        enemies[2].AddComponent<enemyWq>().atkCount = 10;

        // Stored under a key so it can be loaded by name; its smoothFollow trails the player in
        // the fight.
        Resources.prefabs["targetPoint"] = Prefab("targetPoint").AddComponent<smoothFollow>().gameObject;
        GameObject coin = Effect("coin");
        coin.AddComponent<coin>();
        coin.AddComponent<Rigidbody>();
        // Keys keep their folder path and each prefab is named after it, so clones appear as
        // FX/FX_fire(Clone) and so on; each gets an existTime with its default value.
        foreach (string fx in new[] { "FX/FX_hit", "FX/FX_fire", "FX/FX_die", "jls" }) Effect(fx);
    }

    /// <summary>
    /// Wraps a fresh GameObject with Engine.Prefab; the tag stays Untagged unless one is given, as
    /// wq is for weapons.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged") => Engine.Prefab(new GameObject(name) { tag = tag });

    static GameObject Effect(string path)
    {
        GameObject g = Prefab(path);
        g.AddComponent<existTime>();
        return Resources.prefabs[path] = g;
    }

    static GameObject Enemy(string name, float HP, GameObject shot, int fireCount, int coinCount)
    {
        GameObject g = Prefab(name);
        Rigidbody rig = g.AddComponent<Rigidbody>();
        rig.useGravity = false;
        rig.drag = 3;
        g.AddComponent<Collider>();
        HPshow bar = g.AddComponent<HPshow>();
        bar.blood_red = bloodRed;
        bar.blood_black = bloodBlack;
        enemy e = g.AddComponent<enemy>();
        e.HP = HP;
        e.bullet = shot;
        e.fireCount = fireCount;
        e.coinCount = coinCount;
        e.atkDist = 8;
        e.atkCD = 3;
        e.atkCD2 = 0.2f;
        e.forceCount = 20;
        e.smoothFollowTime = 1;
        return g;
    }

    static GameObject Node(string name, GameObject parent)
    {
        GameObject g = new GameObject(name);
        // A null parent passes null, so the node becomes a root object.
        g.transform.SetParent(parent?.transform);
        return g;
    }

    static Text UIText(string name, GameObject parent = null) => Node(name, parent).AddComponent<Text>();

    /// <summary>
    /// Panels are root objects and start hidden unless show is true.
    /// </summary>
    static GameObject Panel(string name, bool show = false)
    {
        GameObject g = Node(name, null);
        g.SetActive(show);
        panels.Add(g);
        return g;
    }

    /// <summary>
    /// Builds a shop entry holding an Image child named icon and a price text named pieceText_ plus
    /// the entry name. Only the text is returned; the tests reach the icon through the entry's
    /// name.
    /// </summary>
    static Text Shop(string name, GameObject parent)
    {
        GameObject shop = Node(name, parent);
        Node("icon", shop).AddComponent<Image>();
        return UIText("pieceText_" + name, shop);
    }

    static void BuildMain()
    {
        // Cleared before anything is made, so panels from the previous scene drop out of the list.
        panels.Clear();
        GameObject canvas = Node("Canvas", null);
        gameManageMain m = Node("gameManageMain", null).AddComponent<gameManageMain>();
        buttons = m;
        Node("addMoneyInput", null).AddComponent<addMoneyInput>();
        m.coinText = UIText("coinText", canvas);
        m.pieceText_body = Shop("body", canvas);
        m.pieceText_wq = Shop("wq", canvas);
        m.succesText = UIText("succesText", canvas);
        m.succesText.gameObject.SetActive(false);
        m.HPbodyText = UIText("HPbodyText", canvas);
        m.atkWqText = UIText("atkWqText", canvas);
        m.btnBuyText_body = UIText("btnBuyText_body", canvas);
        m.btnBuyText_wq = UIText("btnBuyText_wq", canvas);
        m.bodyObj = Panel("bodyObj");
        m.wqObj = Panel("wqObj");
        m.mainGoldUI = Panel("mainGoldUI");
        m.body = heads;
        // Prices per head, with indices matching heads: head0 is free, head1 costs 100, head2
        // costs 300.
        m.pieceCount_body = new[] { 0, 100, 300 };
        m.HPbody = HPbody;
        m.wq = weapons;
        m.pieceCount_wq = new[] { 0, 150, 400 };
        m.wqIcon = icons;
        m.atkWq = atkWq;

        // The player sits under a root node; unlike the fight's player, it keeps gravity on, has
        // drag 0.5 and has no collider.
        GameObject player = Node("Player", Node("playerRoot", null));
        player.tag = "Player";
        player.AddComponent<Rigidbody>().drag = 0.5f;
        m.bodyImage = player.AddComponent<SpriteRenderer>();
        m.player = player.transform;
        m.forceCount = 50;
    }

    static void BuildGame()
    {
        panels.Clear();
        GameObject cameraObj = Node("Main Camera", null);
        cameraObj.tag = "camera";
        cameraObj.transform.position = new Vector3(0, 0, -10);
        cameraObj.AddComponent<Camera>();

        GameObject gmObj = Node("gameManage", null);
        gmObj.tag = "gameManage";
        gameManage gm = gmObj.AddComponent<gameManage>();
        buttons = gm;
        gm.levelText = UIText("levelText");
        gm.coinText = UIText("coinText");
        gm.hitUI = Panel("hitUI");
        gm.gameOverUI = Panel("gameOverUI");
        gm.gameGoldUI = Panel("gameGoldUI");
        gm.levelCompleteUI = Panel("levelCompleteUI");

        create c = Node("create", null).AddComponent<create>();
        // Enemies per level, indexed by level number: level 1 spawns 2, level 2 spawns 4 and level
        // 3 spawns 6.
        c.enemyCountForLevel = new[] { 0, 2, 4, 6, 8 };
        // One spawn per second, so level 1's two enemies are out after about two seconds.
        c.createCD = 1;
        c.enemyForLevel = enemies;

        GameObject player = Node("Player", null);
        player.tag = "Player";
        Rigidbody rig = player.AddComponent<Rigidbody>();
        rig.useGravity = false;
        rig.drag = 2;
        player.AddComponent<Collider>();
        player.AddComponent<SpriteRenderer>();
        playerControl p = player.AddComponent<playerControl>();
        // The fight's drag force is 40, against 50 for the menu preview.
        p.forceCount = 40;
        // The player gets every head, weapon and HP value, and the saved choice picks one; for
        // example, bodyUse 1 gives head1 and 150 HP.
        p.body = heads;
        p.HPbody = HPbody;
        p.wq = weapons;
    }
}
