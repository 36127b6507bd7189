// The start: loads a scene, then steps the engine's frames from commands read one a line.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the engine from text commands. Start registers the scenes once and loads one. Run turns
/// each command into frames stepped with made-up input, or into a report that View builds from the
/// live objects.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set after the first Start, so Scenes.Register runs once per process and a later Start only
    /// loads a scene.
    /// </summary>
    static bool registered;
    /// <summary>
    /// Screen centre in pixels, taken once when Host is first used; every swipe and tap starts
    /// here.
    /// </summary>
    static readonly Vector3 Center = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0);

    public static void Main(string[] args)
    {
        // With no argument the run begins in the Endless scene.
        Start(args.Length > 0 ? args[0] : "Endless");
        // Each input line is run and its output printed; reading stops at the end of input.
        string line;
        while ((line = Console.ReadLine()) != null) Console.Write(Run(line));
    }

    public static void Start(string scene)
    {
        if (!registered) Scenes.Register();
        registered = true;
        Engine.Load(scene);
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        // Runs of spaces count as one, so "frames   5" gives the words frames and 5; an empty line
        // has no words and falls through to the help text.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "frames":
                // Each frame is 0.02 s of game time, so "frames 50" advances one second; zero or a
                // negative count steps nothing.
                for (int i = int.Parse(arg); i > 0; i--) Engine.Step();
                return "";
            case "swipe":
                // The release point lies 200 pixels from the centre: "swipe left" ends at Center +
                // (-200, 0, 0). Any other word gives a zero offset, so press and release meet and
                // InputController reads a tap, since 0 is under its swipeDistance of 50.
                Vector3 to = Center + 200 * new Vector3(arg == "left" ? -1 : arg == "right" ? 1 : 0, arg == "up" ? 1 : arg == "down" ? -1 : 0, 0);
                // Three frames: press at the centre, move while held, then release at the end
                // point. InputController measures the release against the press point, so the
                // middle frame only keeps the button held.
                Engine.Step(true, Center);
                Engine.Step(true, to);
                Engine.Step(false, to);
                return "";
            case "tap":
                // Press and release at one point over two frames, so the distance moved is 0 and
                // InputController calls Attack.
                Engine.Step(true, Center);
                Engine.Step(false, Center);
                return "";
            case "key":
                // The key is held for this frame only; the next Step passes no keys, so GetKeyDown
                // is true once. The name must match a KeyCode member exactly.
                Engine.Step(false, Center, (KeyCode)Enum.Parse(typeof(KeyCode), arg));
                return "";
            case "click":
                string[] target = arg.Split('.');
                // The text before the dot is matched against the short type name of every live
                // script, and the first match is used.
                MonoBehaviour b = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(x => x.GetType().Name == target[0]);
                if (b == null) return "no " + target[0] + " in the scene\n";
                var parameters = b.GetType().GetMethod(target[1]).GetParameters();
                // Each remaining word fills the parameter in its position, converted to that
                // parameter's type: "click Type.Method 3" gives a method taking an int the value
                // 3. Engine.Call then finds the method by name and argument count.
                Engine.Call(b, target[1], parameters.Select((p, i) => Convert.ChangeType(words[2 + i], p.ParameterType)).ToArray());
                return "";
            case "screen":
                return View();
            case "prefs":
                // Preferences print in key order, since the engine keeps them in a sorted
                // dictionary.
                return string.Concat(PlayerPrefs.Stored.Select(p => p.Key + " = " + p.Value + "\n"));
            default:
                return "commands: frames N, swipe left|right|up|down, tap, key NAME, click Type.Method [arg], screen, prefs\n";
        }
    }

    /// <summary>
    /// Signed distance of the player past a piece's start, measured along the player's facing. A
    /// start at z 5 and a player at z 12 facing +z give 7; a start still ahead gives a negative
    /// value.
    /// </summary>
    static float In(BlockInfo piece, PlayerController player)
    {
        return Vector3.Dot(player.transform.position - piece.StartObject.transform.position, player.transform.forward);
    }

    /// <summary>What a player would see, and what the stand-ins kept.</summary>
    public static string View()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", time " + Time.timeSinceLevelLoad.ToString("F2") + " s");
        // Empty texts are left out.
        foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            s.AppendLine("text " + t.transform.parent.name + "/" + t.name + ": " + t.text);
        // ItemIcon is left out here because the item line below reports it by its sprite.
        foreach (Image i in Object.FindObjectsOfType<Image>().Where(i => i.name != "ItemIcon"))
            s.AppendLine("image " + i.name + ": " + i.color + ", fill " + i.fillAmount.ToString("F2"));
        foreach (Animation a in Object.FindObjectsOfType<Animation>().Where(a => a.clip != "")) s.AppendLine("panel " + a.name + ": " + a.clip);
        ItemPanel items = Object.FindObjectsOfType<ItemPanel>().FirstOrDefault();
        Image icon = items == null ? null : items.transform.FindChild("ItemIcon").GetComponent<Image>();
        if (icon != null && icon.sprite != null)
            s.AppendLine("item: " + icon.sprite.name + ", bar " + items.transform.FindChild("Progress").localScale.x.ToString("F2"));
        Tutorial tutorial = Object.FindObjectsOfType<Tutorial>().FirstOrDefault();
        // Skip(1) drops the panel's own RectTransform, which is listed first, leaving only the
        // prompt names.
        if (tutorial != null && tutorial.Panel.activeSelf)
            s.AppendLine("tutorial: " + string.Join(" ", tutorial.Panel.GetComponentsInChildren<RectTransform>().Skip(1).Select(p => p.name)) + " \"" + tutorial.Title.text + "\"");
        PlayerController player = PlayerController.Instance;
        // Player, track and enemies are reported only while a player exists.
        if (player)
        {
            Animator model = player.GetComponentsInChildren<Animator>().FirstOrDefault();
            s.AppendLine("player: " + player.state + ", " + (model ? model.state + " " + model.trigger : "") + ", at " + player.transform.position + ", speed " + player.speed.ToString("F1"));
            BlockInfo[] track = Object.FindObjectsOfType<BlockInfo>();
            s.AppendLine("track: " + string.Join(", ", track.Select(b => b.name.Replace("(Clone)", "") + " " + b.StartObject.transform.position)));
            // Picks the piece the player is on. Candidates are pieces whose start is at or behind
            // the player (In >= 0) and whose facing is within 60 degrees of the player's (a dot
            // above 0.5 for unit vectors); the nearest start wins. With starts at z 5 and z 15 and
            // the player at z 12, only the first qualifies, at 7.
            BlockInfo on = track.Where(b => In(b, player) >= 0 && Vector3.Dot(b.transform.forward, player.transform.forward) > 0.5f)
                .OrderBy(b => In(b, player)).FirstOrDefault();
            if (on != null) s.AppendLine("on: " + on.name.Replace("(Clone)", "") + " " + on.StartObject.transform.position + ", " + In(on, player).ToString("F1") + " in");
            foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) s.AppendLine("enemy " + e.name + " at " + e.transform.position);
        }
        foreach (PlayerInfo c in Object.FindObjectsOfType<PlayerInfo>()) s.AppendLine("character " + c.Name + " in " + c.transform.parent.name);
        CoinScript[] coins = Object.FindObjectsOfType<CoinScript>();
        // Coins with a CoinMoving part count as flying; of the rest, those with an enabled
        // renderer are shown and the others hidden.
        int flying = coins.Count(c => c.GetComponent<CoinMoving>()), shown = coins.Count(c => !c.GetComponent<CoinMoving>() && c.GetComponent<Renderer>().enabled);
        if (coins.Length > 0) s.AppendLine("coins: " + shown + " shown, " + (coins.Length - shown - flying) + " hidden, " + flying + " flying");
        foreach (var g in Shader.Globals) s.AppendLine("shader " + g.Key + ": " + g.Value);
        s.AppendLine("audio: " + string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name + " " + a.volume.ToString("F1"))));
        // This line appears only in scenes with a ScrollingBG, which only the Endless scene
        // builds, together with the walls, light and FlyingBox read here by index and name.
        foreach (ScrollingBG bg in Object.FindObjectsOfType<ScrollingBG>())
        {
            ExplosionControl walls = Object.FindObjectsOfType<ExplosionControl>()[0];
            // Only the active wall is named: wall1 if it is active, else wall2.
            s.AppendLine("scenery: background " + bg.GetComponent<Renderer>().material.mainTextureOffset + ", light " + Object.FindObjectsOfType<Light>()[0].range
                + ", box facing " + Object.FindObjectsOfType<RotateObject>().First(r => r.name == "FlyingBox").transform.forward
                + ", " + (walls.wall1.activeSelf ? walls.wall1 : walls.wall2).name + " stands"
                + ", pieces " + string.Join(" ", Object.FindObjectsOfType<BoxCollider>().Where(c => c.CompareTag("CanDestroy")).Select(c => c.transform.position)));
        }
        s.AppendLine("ads: " + AdsController.loaded + " loaded, " + AdsController.shown + " shown");
        GooglePlayManager play = SA_Singleton<GooglePlayManager>.instance;
        foreach (var board in play.scores) s.AppendLine("scores " + board.Key + ": " + string.Join(", ", board.Value));
        s.AppendLine("achievements: " + string.Join(", ", play.achievements) + "; leaderboard shown: " + play.shownLeaderboard);
        if (AndroidSocialGate.caption != null) s.AppendLine("share: " + AndroidSocialGate.caption + " / " + AndroidSocialGate.message + " / " + AndroidSocialGate.package);
        if (Application.openedURL != null) s.AppendLine("url: " + Application.openedURL);
        // Count of exceptions the scripts have thrown so far, across all scenes.
        s.AppendLine("errors: " + Engine.Errors);
        return s.ToString();
    }
}
