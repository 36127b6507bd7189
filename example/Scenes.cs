// The host's part: the scenes that the engine's editor would hold, built in code from blank
// placeholder objects that carry the game's components, tags, names and field values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene is a builder that Register hands to the engine by name. Engine.Load runs it, and
/// everything the builder creates becomes that scene's objects, except those passed to Prefab,
/// which become assets.
/// </summary>
public static class Scenes
{
    // What lies on a piece spans its three lanes and no more, so that the way back beside a Return
    // stays clear of the way there.
    const float W = 3.8f;
    /// <summary>
    /// Audio keeps the clips in this order and plays the first on loop, so music must stay first.
    /// </summary>
    static readonly string[] Sounds = { "music", "coin", "jump", "roll", "swipe", "hey", "BabyCry", "die", "win", "enemydie", "JetPower", "success", "click" };

    public static void Register()
    {
        // Endless is level 0; Game builds power-ups, generated worlds and scenery only for that
        // level.
        Engine.AddScene("Endless", () => Game(0));
        for (int n = 1; n <= 3; n++)
        {
            // A copy for each pass: otherwise the lambdas would share n, which is 4 once the loop
            // ends, and every LevelN scene would build level 4.
            int level = n;
            Engine.AddScene("Level" + n, () => Game(level));
        }
        Engine.AddScene("GameMenu", GameMenu);
        Engine.AddScene("MainMenu", MainMenu);
        // Registered as an asset so that Resources.Load("CoinEffect") finds it.
        Engine.AddResource("CoinEffect", new GameObject("CoinEffect"));
    }

    /// <summary>
    /// The position is set after parenting, so it is relative to the parent, or in world space when
    /// parent is null.
    /// </summary>
    static GameObject Node(string name, Transform parent, Vector3 at, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.parent = parent;
        g.transform.localPosition = at;
        return g;
    }

    /// <summary>
    /// The collider is a trigger unless trigger is false; here the solid boxes are ground, steps
    /// and walls. Size is the full extent, so a box of height 2 centred at y 1 spans y 0 to 2.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 at, Vector3 size, string tag = "Untagged", bool trigger = true, params Type[] types)
    {
        GameObject g = Node(name, parent, at, types);
        var box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        g.tag = tag;
        return g;
    }

    /// <summary>
    /// A UI node: a RectTransform plus T, at the parent's origin.
    /// </summary>
    static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent, Vector3.zero, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// One bare RectTransform node per name, in the given order, so callers pick them by index.
    /// </summary>
    static GameObject[] Ui(Transform parent, params string[] names)
    {
        return names.Select(n => Node(n, parent, Vector3.zero, typeof(RectTransform))).ToArray();
    }

    // A track piece: its start (a Start trigger at the piece's origin), its end, and ground.
    static GameObject Block(string name, float length = 10, float direction = 0, byte upDown = 0, Vector3? end = null)
    {
        var root = new GameObject(name, typeof(BlockInfo));
        var info = root.GetComponent<BlockInfo>();
        // Turn pieces pass ±90 as direction and Return passes 180; Up passes 1 as upDown and Down
        // passes 2.
        info.Direction = direction;
        info.UpDown = upDown;
        // The Start trigger is W wide; with the centre set on the next line it spans y 0 to 8 and
        // z 0 to 1 from the piece's origin.
        info.StartObject = Box("Start", root.transform, Vector3.zero, new Vector3(W, 8, 1), "Start");
        info.StartObject.GetComponent<BoxCollider>().center = new Vector3(0, 4, 0.5f);
        info.EndObject = Node("End", root.transform, end ?? new Vector3(0, 0, length));
        // Ground is 6 wide with its top at y 0 (centre -0.5, height 1). Its z span runs from 0 to
        // length around length/2, so length 10 gives 0 to 10.
        Box("Ground", root.transform, new Vector3(0, -0.5f, length / 2), new Vector3(6, 1, length), trigger: false);
        return root;
    }

    static void Coins(Transform block, float y, params float[] zs)
    {
        foreach (float z in zs)
        {
            // Coins sit on the middle lane at x 0, as 1-unit triggers tagged Coin, with automatic
            // rotation switched on.
            GameObject coin = Box("Coin", block, new Vector3(0, y, z), Vector3.one, "Coin", true, typeof(Renderer), typeof(Rigidbody), typeof(CoinScript), typeof(Rotate), typeof(RandomLane));
            coin.GetComponent<Rotate>().isAuto = true;
        }
    }

    static GameObject Enemy(Transform block, float z, bool moving)
    {
        // The Enemy-tagged body is W wide and spans y 0 to 2.
        GameObject enemy = Node(moving ? "MovingEnemy" : "Enemy", block, new Vector3(0, 0, z), typeof(Enemy));
        Box("Body", enemy.transform, new Vector3(0, 1, 0), new Vector3(W, 2, 1), "Enemy");
        if (moving)
        {
            enemy.AddComponent<MovingEnemy>();
            // Turned 180 degrees, so MovingEnemy, which walks along its own forward once Active,
            // walks back toward the piece's start.
            enemy.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        return enemy;
    }

    static GameObject Prefab(GameObject g) { return Engine.Prefab(g); }

    static GameObject[] Characters()
    {
        // Three characters with prices 0, 300 and 150. Each call builds a new set, and each
        // character becomes an asset together with all its children.
        return new[] { Tuple.Create("Girl", 0), Tuple.Create("Knight", 300), Tuple.Create("Ninja", 150) }.Select(c =>
        {
            var g = new GameObject(c.Item1, typeof(Animator), typeof(PlayerInfo));
            var info = g.GetComponent<PlayerInfo>();
            info.Name = c.Item1;
            info.Price = c.Item2;
            info.SkateBoard = Node("SkateBoard", g.transform, Vector3.zero);
            info.Magnet = Node("Magnet", g.transform, Vector3.zero);
            info.JetPack = Node("JetPack", g.transform, Vector3.zero);
            info.Shoes = Ui(g.transform, "ShoeLeft", "ShoeRight");
            return Prefab(g);
        }).ToArray();
    }

    static void Audio()
    {
        // Five AudioSources on one object; GetComponent below returns the first, and that one
        // plays the music.
        var audio = new GameObject("AudioController", typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioController));
        audio.GetComponent<AudioController>().audioClips = Sounds.Select(s => new AudioClip(s, s == "music" ? 60 : 0.5f)).ToArray();
        AudioSource music = audio.GetComponent<AudioSource>();
        music.clip = audio.GetComponent<AudioController>().audioClips[0];
        music.loop = true;
        music.Play();
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        Text t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    // Endless (level 0) or Level1 to Level3.
    static void Game(int level)
    {
        Audio();
        new GameObject("InputController", typeof(InputController));

        var player = new GameObject("Player", typeof(CharacterController), typeof(PlayerController));
        player.tag = "Player";
        // Starts at y 1, above the StartGround, whose top is at y 0.
        player.transform.position = new Vector3(0, 1, 0);
        player.GetComponent<CharacterController>().radius = 0.4f;
        var pc = player.GetComponent<PlayerController>();
        // With lanes 1.5 apart, the Return's end 3 to the side is two lanes over.
        pc.laneWidth = 1.5f;
        pc.gravity = 0.5f;
        pc.jumpForce = 8;
        pc.jumperForce = 16;
        pc.jumpMagicForce = 12;
        pc.Players = Characters();
        // Ten units behind the player, as its child.
        pc.Chaser = Node("Chaser", player.transform, new Vector3(0, 0, -10), typeof(Animation));
        // A 2-wide trigger at the player's origin that moves with it.
        pc.TrackerCoin = Box("TrackerCoin", player.transform, Vector3.zero, new Vector3(2, 1, 1), "Untagged", true, typeof(DestroyTrigger));
        pc.Effects = new[] { "frameBall", "skillAttack2", "energyBlast" }.Select(n => Prefab(new GameObject(n))).ToArray();
        // A child of the player, 3 up and 5 behind, so it follows the run.
        Node("Main Camera", player.transform, new Vector3(0, 3, -5), typeof(Camera)).tag = "MainCamera";

        var ui = new GameObject("GameUI", typeof(RectTransform), typeof(GameUI));
        var gameUI = ui.GetComponent<GameUI>();
        gameUI.Level = level;
        Transform top = Ui<Animation>("TopPanel", ui.transform).transform;
        gameUI.CoinLabel = Label(top, "CoinLabel", "0");
        // DistanceLabel sits one level deeper, under DistanceRow inside TopPanel.
        gameUI.DistanceLabel = Label(Ui(top, "DistanceRow")[0].transform, "DistanceLabel", "0");
        gameUI.SkateBoardButton = Ui<Image>("SkateBoardButton", top).gameObject;
        Ui(ui.transform, "StartPanel");
        Transform items = Ui<ItemPanel>("ItemsPanel", ui.transform).transform;
        // The icon sprites carry only names, in this order.
        items.GetComponent<ItemPanel>().Icons = new[] { "magnet", "nitros", "x_icon", "shoe", "skateboardmenu" }.Select(n => new Sprite { name = n }).ToArray();
        Ui(items, "Progress");
        // Program.View finds ItemIcon and Progress by these names.
        Ui<Image>("ItemIcon", items);
        // Each of the four panels gets the same three labels.
        foreach (string name in new[] { "LosePanel", "PausePanel", "WinPanel", "NeedCoinPanel" })
        {
            Transform panel = Ui<Animation>(name, ui.transform).transform;
            Label(panel, "SubTitle");
            Label(panel, "LabelCoin");
            Label(panel, "LabelTotalCoin");
        }
        // FindChild finds the panel just built in the loop.
        Transform lose = ui.transform.FindChild("LosePanel");
        lose.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 400);
        Ui(lose, "buttonTopScore", "lblDistance", "lblBest");
        Label(lose, "LabelBestDistance");
        Label(lose, "LabelDistance");
        gameUI.CoinToContinue = Label(lose, "CoinToContinue");
        gameUI.Clock = Ui<Image>("Clock", lose);

        // curverSetter rides on the GameManager object.
        var manager = new GameObject("GameManager", typeof(GameManager), typeof(curverSetter));
        var gm = manager.GetComponent<GameManager>();
        // FollowingObject and EndObject have no parent, so these positions are world positions.
        gm.FollowingObject = Box("FollowingObject", null, new Vector3(0, 1, 0), Vector3.one, "Untagged", true, typeof(Rigidbody), typeof(DestroyTrigger));
        gm.EndObject = Node("EndObject", null, new Vector3(0, 0, 5));
        // StartGround spans z -5 to 5 with its top at y 0, under the player's start.
        Box("StartGround", null, new Vector3(0, -0.5f, 0), new Vector3(6, 1, 10), trigger: false);
        // A LevelN scene is one fixed track. It sets an empty tutorial world and returns before
        // the power-ups, generated worlds and scenery that only Endless gets.
        if (level > 0)
        {
            gm.Tutorials = new World { Obstacles = new GameObject[0] };
            GameObject track = Block("Level" + level, 40);
            // Placed at z 5, where StartGround ends and EndObject stands, so its 40 units of
            // ground run to z 45.
            track.transform.position = new Vector3(0, 0, 5);
            Coins(track.transform, 1, 5, 8, 11);
            // Destination is at z 30 on the piece, which is z 35 in the world.
            Box("Destination", track.transform, new Vector3(0, 2, 30), new Vector3(W, 4, 1), "Destination");
            return;
        }
        gm.timeToGeneratePowerup = 3;
        // Six power-ups, each with axisSpeed 90 about y and a Pick trigger tagged with the
        // power-up's own name.
        gm.PowerUps = new[] { "Magnet", "Multiplier", "JetPack", "MagicShoe", "Box", "SkateBoard" }.Select(n =>
        {
            GameObject power = Node(n, null, Vector3.zero, typeof(RotateObject));
            power.GetComponent<RotateObject>().axisSpeed = new Vector3(0, 90, 0);
            Box("Pick", power.transform, Vector3.zero, new Vector3(1.5f, 2, 1), n);
            return Prefab(power);
        }).ToArray();
        gm.Tutorials = TutorialWorld(ui.transform);
        // World 0 gets curve 0.5 against world 1's 2 and does not fix height; world 1 fixes height
        // and lacks the pieces that only index 0 builds.
        gm.Worlds = new[] { World(0, new Vector3(0.5f, 0, 0), false), World(1, new Vector3(2, 0, 0), true) };
        Scenery();
    }

    static World World(int index, Vector3 curve, bool fixedHeight)
    {
        var blocks = new List<GameObject>();
        GameObject b = Block("Straight");
        Coins(b.transform, 1, 2, 4, 6);
        // The Rock sits at x 1.5 and spans y 0 to 1.2 and z 7.5 to 8.5.
        Box("Rock", b.transform, new Vector3(1.5f, 0.6f, 8), new Vector3(1, 1.2f, 1), "Obstacle");
        blocks.Add(b);
        foreach (int side in new[] { -1, 1 })
        {
            // Turns are 8 long, face ±90 degrees and end 6 to the side at z 5: side -1 gives Turn
            // Left ending at (-6, 0, 5).
            b = Block(side < 0 ? "Turn Left" : "Turn Right", 8, 90 * side, 0, new Vector3(6 * side, 0, 5));
            Box("Turn", b.transform, new Vector3(0, 1, 5), new Vector3(W, 2, 2), "Turn");
            // Arm is the side ground: centred at 4 × side and 8 wide, it runs from x 0 to 8 × side
            // over z 2 to 8, with its top at y 0.
            Box("Arm", b.transform, new Vector3(4 * side, -0.5f, 5), new Vector3(8, 1, 6), trigger: false);
            // The Wall spans z 7 to 8 and y 0 to 3, across the lanes past the turn point.
            Box("Wall", b.transform, new Vector3(0, 1.5f, 7.5f), new Vector3(W, 3, 1), "Obstacle");
            blocks.Add(b);
        }
        b = Block("Up", 10, 0, 1, new Vector3(0, 1, 10));
        // The Step's top is at y 1 (centre 0, height 2) over z 4 to 10, level with the End raised
        // to y 1.
        Box("Step", b.transform, new Vector3(0, 0, 7), new Vector3(W, 2, 6), trigger: false);
        blocks.Add(b);
        b = Block("Down", 4, 0, 2, new Vector3(0, -1, 10));
        // Low's top is at y -1 (centre -1.5, height 1) over z 4 to 10, level with the End at y -1;
        // this piece's Ground is 4 long, so it stops at z 4.
        Box("Low", b.transform, new Vector3(0, -1.5f, 7), new Vector3(W, 1, 6), trigger: false);
        blocks.Add(b);
        // Only world 0 gets the Bar, Enemies, Moving Enemies, Jumper, Swing and Return pieces.
        if (index == 0)
        {
            b = Block("Bar");
            // The bar spans y 1.2 to 2.5, above the Rock's top of 1.2; the SwipeDown tutorial
            // piece uses the same bar.
            Box("Bar", b.transform, new Vector3(0, 1.85f, 6), new Vector3(W, 1.3f, 0.5f), "Obstacle");
            blocks.Add(b);
            b = Block("Enemies");
            Enemy(b.transform, 6, false);
            blocks.Add(b);
            // 14 long: the MovingEnemy trigger at z 1 comes 11 units before the enemy at z 12.
            b = Block("Moving Enemies", 14);
            Box("Trigger", b.transform, new Vector3(0, 1, 1), new Vector3(W, 8, 1), "MovingEnemy");
            Enemy(b.transform, 12, true);
            blocks.Add(b);
            b = Block("Jumper");
            Box("Pad", b.transform, new Vector3(0, 0.25f, 3), new Vector3(W, 0.5f, 1), "Jumper");
            blocks.Add(b);
            // 24 long: the Jumpable trigger and the Swinger both sit at z 2, the Swinger 5 up.
            // Coins at height 2.5 follow, and EndJumpable at z 21 spans y 4 to 10.
            b = Block("Swing", 24);
            Box("Jumpable", b.transform, new Vector3(0, 1, 2), new Vector3(W, 2, 1), "Jumpable");
            GameObject swinger = Node("Swinger", b.transform, new Vector3(0, 5, 2), typeof(TriggerSwing));
            Node("Rope", swinger.transform, Vector3.zero);
            Coins(b.transform, 2.5f, 8, 12, 16);
            Box("EndJumpable", b.transform, new Vector3(0, 7, 21), new Vector3(W, 6, 1), "EndJumpable");
            blocks.Add(b);
            // The way back lies two lanes beside: a lane change after the Return reaches it.
            b = Block("Return", 30, 180, 0, new Vector3(3, 0, 28));
            // The Return trigger is at z 27, one unit before the End at z 28, whose x of 3 is two
            // lanes of 1.5.
            Box("Return", b.transform, new Vector3(0, 4, 27), new Vector3(W, 8, 1), "Return");
            blocks.Add(b);
        }
        GameObject jet = Block("Jetpack");
        // The Jetpack coins hang at height 5, and this piece goes only into ObstaclesJetPack.
        Coins(jet.transform, 5, 2, 5, 8);
        // The start, spacer and end pieces are each 4 long, equal to WorldLength 4.
        return new World
        {
            Obstacles = blocks.Select(Prefab).ToArray(),
            ObstaclesJetPack = new[] { Prefab(jet) },
            StartWorld = Prefab(Block("Start World " + index, 4)),
            SpaceObject = Prefab(Block("Spacer", 4)),
            EndWorld = Prefab(Block("End World " + index, 4)),
            CurveTarget = curve,
            WorldLength = 4,
            FixedHeight = fixedHeight,
        };
    }

    static World TutorialWorld(Transform ui)
    {
        var tutorial = Ui<Tutorial>("Tutorial", ui).GetComponent<Tutorial>();
        tutorial.Panel = Ui(tutorial.transform, "Panel")[0];
        tutorial.Title = Label(tutorial.transform, "Title");
        GameObject[] prompts = Ui(tutorial.Panel.transform, "SwipeLeft", "SwipeRight", "SwipeUp", "SwipeDown", "Tap");
        // The panel, its five prompts and the title all start inactive.
        foreach (GameObject p in prompts.Concat(new[] { tutorial.Panel, tutorial.Title.gameObject })) p.SetActive(false);
        tutorial.SwipeLeft = prompts[0];
        tutorial.SwipeRight = prompts[1];
        tutorial.SwipeUp = prompts[2];
        tutorial.SwipeDown = prompts[3];
        tutorial.Tap = prompts[4];
        var blocks = new List<GameObject>();
        // One piece per TutorialType value, TextInfo, End and Finished included; those three carry
        // only the trigger.
        foreach (TutorialType type in Enum.GetValues(typeof(TutorialType)))
        {
            GameObject b = Block("Tutorial " + type);
            // The trigger is at z 2, ahead of the obstacle at z 6, and spans y -1 to 3.
            var info = Box("Tutorial", b.transform, new Vector3(0, 1, 2), new Vector3(W, 4, 1), "Tutorial", true, typeof(TutorialInfo)).GetComponent<TutorialInfo>();
            info.type = type;
            info.infoText = type.ToString();
            // What the prompt teaches to pass.
            if (type == TutorialType.SwipeLeft) Box("Rock", b.transform, new Vector3(0.75f, 0.6f, 6), new Vector3(2.8f, 1.2f, 1), "Obstacle");
            // The SwipeLeft rock above spans x -0.65 to 2.15, covering the middle and right lanes;
            // this one spans x -2 to -1, the left lane only.
            if (type == TutorialType.SwipeRight) Box("Rock", b.transform, new Vector3(-1.5f, 0.6f, 6), new Vector3(1, 1.2f, 1), "Obstacle");
            // Full width and 1.2 high, so every lane is blocked at ground level.
            if (type == TutorialType.SwipeUp) Box("Rock", b.transform, new Vector3(0, 0.6f, 6), new Vector3(W, 1.2f, 1), "Obstacle");
            if (type == TutorialType.SwipeDown) Box("Bar", b.transform, new Vector3(0, 1.85f, 6), new Vector3(W, 1.3f, 0.5f), "Obstacle");
            // The Tap piece gets a standing enemy at z 6.
            if (type == TutorialType.Tap) Enemy(b.transform, 6, false);
            blocks.Add(Prefab(b));
        }
        // No ObstaclesJetPack, curve or WorldLength is set for the tutorial world.
        return new World
        {
            Obstacles = blocks.ToArray(),
            StartWorld = Prefab(Block("Start Tutorial", 4)),
            SpaceObject = Prefab(Block("Spacer", 4)),
            EndWorld = Prefab(Block("End Tutorial", 4)),
        };
    }

    static void Scenery()
    {
        // The scenery lies off the track: the box at x -30, the explosions at (30, -50, 0).
        new GameObject("Background", typeof(Renderer), typeof(ScrollingBG));
        Node("FlyingBox", null, new Vector3(-30, 3, 0), typeof(RotateObject)).GetComponent<RotateObject>().axisSpeed = new Vector3(0, 45, 0);
        GameObject flash = Node("Flash", null, new Vector3(0, 10, 0), typeof(Light), typeof(light_control));
        flash.GetComponent<light_control>().Light = flash.GetComponent<Light>();
        var explosions = Node("Explosions", null, new Vector3(30, -50, 0), typeof(ExplosionControl)).GetComponent<ExplosionControl>();
        Transform at = explosions.transform;
        // Wall1 is 2 high and Wall2 1 high; Wall2 starts inactive, and Program.View names
        // whichever wall is active.
        explosions.wall1 = Box("Wall1", at, new Vector3(0, 1, 4), new Vector3(4, 2, 1), trigger: false);
        explosions.wall2 = Box("Wall2", at, new Vector3(0, 0.5f, 4), new Vector3(4, 1, 1), trigger: false);
        explosions.wall2.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            // Two blasts 10 apart on z, each inactive with radius 5 and force 500. Each has a
            // solid CanDestroy piece 2 to its side, parented to Explosions so that it stays
            // active.
            GameObject blast = Node("Explosion" + (i + 1), at, new Vector3(0, 0, 10 * i), typeof(PhysicalExplosion));
            blast.GetComponent<PhysicalExplosion>().Radius = 5;
            blast.GetComponent<PhysicalExplosion>().Force = 500;
            blast.SetActive(false);
            Box("Piece", at, new Vector3(2, 0.5f, 10 * i), Vector3.one, "CanDestroy", false);
        }
        // Found by the names built in the loop from i + 1.
        explosions.explosion1 = at.FindChild("Explosion1").gameObject;
        explosions.explosion2 = at.FindChild("Explosion2").gameObject;
    }

    static void GameMenu()
    {
        Audio();
        var menu = new GameObject("GameOverMenu", typeof(GameOverMenu)).GetComponent<GameOverMenu>();
        Transform at = menu.transform;
        menu.players = Characters();
        menu.BestScores = Ui(at, "BestScorePlayer", "BestScorePanel");
        menu.GiftBox = Ui(at, "GiftBox");
        menu.GiftBoxOpened = Ui(at, "CoinGift", "BoardGift", "PieceGift");
        // Four pieces named 0 to 3, each with a SpriteRenderer, under a pieces node of PieceGift.
        foreach (GameObject piece in Ui(Ui(menu.GiftBoxOpened[2].transform, "pieces")[0].transform, "0", "1", "2", "3"))
            piece.AddComponent<SpriteRenderer>();
        menu.ShowScore = Ui(at, "ScorePanel");
        // The best-score labels hang under BestScorePanel, the second node.
        menu.bestScore = Label(menu.BestScores[1].transform, "bestScore");
        menu.prevBestScore = Label(menu.BestScores[1].transform, "prevBestScore");
        menu.bestScoreMenu = Label(at, "bestScoreMenu");
        menu.title = Label(at, "title");
        menu.action = Label(at, "action");
        menu.coinText = Label(menu.ShowScore[0].transform, "coinText");
        menu.distanceText = Label(menu.ShowScore[0].transform, "distanceText");
        menu.totalCoinText = Label(menu.ShowScore[0].transform, "totalCoinText");
    }

    static void MainMenu()
    {
        var levels = new GameObject("LevelSelector", typeof(RectTransform), typeof(LevelSelector));
        // Three level buttons, each a grey Image.
        foreach (Image button in new[] { "Level1", "Level2", "Level3" }.Select(n => Ui<Image>(n, levels.transform)))
            button.color = new Color(0.5f, 0.5f, 0.5f);
    }
}
