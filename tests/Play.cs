// Test helpers: a scene started through the start's host, with fresh stored values, and a look
// at the game's private state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static void Start(string scene, int tutorials = 3, params string[] blocks)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("SHOW_TUTORIAL", tutorials);
        UnityEngine.Random.InitState(7);
        Gift = 0;
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        Engine.Errors = 0;
        GameUI.coinCount = 0;
        Host.Start(scene);
        if (blocks.Length > 0)
            foreach (World w in GameManager.Instance.Worlds)
                w.Obstacles = blocks.Select(n => GameManager.Instance.Worlds[0].Obstacles.First(b => b.name == n)).ToArray();
    }

    /// <summary>GameOverMenu's gift: 0 none, 1 coins, 2 a skateboard, 3 a piece.</summary>
    public static int Gift
    {
        get { return (int)GiftField.GetValue(null); }
        set { GiftField.SetValue(null, Enum.ToObject(GiftField.FieldType, value)); }
    }
    static FieldInfo GiftField { get { return typeof(GameOverMenu).GetField("giftType", BindingFlags.Static | BindingFlags.NonPublic); } }

    public static string Run(string command) { return Host.Run(command); }
    public static void Frames(int n) { Host.Run("frames " + n); }
    public static string View() { return Host.View(); }

    public static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    public static PlayerController Player { get { return PlayerController.Instance; } }
    public static Animator Model { get { return Player.GetComponentsInChildren<Animator>()[0]; } }
    public static GameItem Item { get { return Get<GameItem>(Player, "item"); } }

    /// <summary>Steps frames until the condition holds; false if it never did.</summary>
    public static bool Until(Func<bool> condition, int frames = 2000)
    {
        for (int i = 0; i < frames; i++)
        {
            if (condition()) return true;
            Frames(1);
        }
        return condition();
    }

    /// <summary>The names of the live track pieces, in the order they were laid.</summary>
    public static List<string> Track()
    {
        return Get<List<GameObject>>(GameManager.Instance, "list").Select(g => g.name.Replace("(Clone)", "")).ToList();
    }

    /// <summary>Only this power-up is laid, in the player's lane.</summary>
    public static void PowerUp(string name)
    {
        GameManager.Instance.PowerUps = GameManager.Instance.PowerUps.Where(p => p.name == name).ToArray();
    }

    /// <summary>Steps frames, swiping the way of each junction the player enters.</summary>
    public static void Steer(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Frames(1);
            if (Get<bool>(Player, "isTurn") && !Get<bool>(Player, "isTurning"))
                Run(Get<Transform>(Player, "turnPos").parent.GetComponent<BlockInfo>().Direction > 0 ? "swipe right" : "swipe left");
        }
    }

    /// <summary>Steps frames, making the move that each tutorial prompt asks for; returns the prompts shown.</summary>
    public static List<string> FollowTutorial(int frames)
    {
        var prompts = new List<string>();
        var moves = new Dictionary<string, string> { { "SwipeLeft", "swipe left" }, { "SwipeRight", "swipe right" }, { "SwipeUp", "swipe up" }, { "SwipeDown", "swipe down" }, { "Tap", "tap" } };
        for (int i = 0; i < frames; i++)
        {
            Frames(1);
            string prompt = Tutorial.Instance && Tutorial.Instance.Panel.activeSelf ? Tutorial.Instance.Title.text : "";
            if (prompt != "" && !prompts.Contains(prompt)) prompts.Add(prompt);
            float into = Player.transform.position.z - UnityEngine.Object.FindObjectsOfType<BlockInfo>().Select(b => b.StartObject.transform.position.z)
                .Where(z => z <= Player.transform.position.z).DefaultIfEmpty(0).Max();
            if (moves.ContainsKey(prompt) && into >= (prompt == "SwipeUp" ? 3.8f : 3.2f))
            {
                Run(moves[prompt]);
                moves.Remove(prompt);
            }
        }
        return prompts;
    }
}
