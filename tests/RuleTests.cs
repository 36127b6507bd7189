// The rules under the game's parts: track laying, lanes, continues, a tutorial death, the game-over menu, audio and the bend.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Checks the game's rules by starting a scene through Play.Start, which clears stored values,
/// seeds the random generator and can narrow every world's obstacles to the named pieces, then
/// stepping frames and sending swipe, tap and click commands through the host. Private state, such
/// as the laid track list and the pieces waiting to be destroyed, is read by reflection through
/// Play.Get. The tests share static state (the player singleton, stored values, coin and distance
/// counters), so the assembly runs them one at a time. Each test ends by asserting that the engine
/// logged no errors.
/// </summary>
public class RuleTests
{
    static PlayerController Player { get { return PlayerController.Instance; } }
    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    [Fact]
    public void TrackNeverTurnsTwiceTheSameWayTogglesItsHeightAndIsFlatBeforeAFixedHeightWorld()
    {
        // Obstacles are narrowed to these five pieces; the world-end pieces counted below are not
        // among them.
        Play.Start("Endless", 3, "Turn Left", "Turn Right", "Straight", "Up", "Down");
        var laid = new List<string>();
        // A piece stays in the list across several rounds, so the set keeps each object from being
        // recorded twice; the list order gives the laying order.
        var seen = new HashSet<GameObject>();
        // 60 rounds of 50 steered frames, 3000 frames in all.
        for (int i = 0; i < 60; i++)
        {
            Play.Steer(50);
            foreach (GameObject g in Play.Get<List<GameObject>>(GameManager.Instance, "list"))
                if (seen.Add(g)) laid.Add(g.name.Replace("(Clone)", ""));
        }
        Assert.Equal(GameState.Run, Player.state);
        // heading is the net turn in degrees: right adds 90, left takes 90. Keeping it within ±90
        // means two turns the same way never follow each other. For example, Right then Right
        // would reach 180 and fail, while Right then Left returns to 0.
        int heading = 0, height = 0, ends = 0;
        foreach (string piece in laid)
        {
            if (piece == "Turn Right") Assert.True((heading += 90) <= 90);
            if (piece == "Turn Left") Assert.True((heading -= 90) >= -90);
            if (piece == "Up" || piece == "Down")
            {
                // Height codes are 0 flat, 1 after Up and 2 after Down. A slope must differ from
                // the current code, and any slope taken off the flat returns to 0. For example, Up
                // gives 1, a second Up fails, and Down brings it back to 0.
                int upDown = piece == "Up" ? 1 : 2;
                Assert.NotEqual(upDown, height);
                height = height == 0 ? upDown : 0;
            }
            if (piece == "End World 0")
            {
                Assert.Equal(0, height);
                ends++;
            }
        }
        // Requires at least two world ends, an Up and a left turn, so the checks above were really
        // exercised.
        Assert.True(ends >= 2 && laid.Contains("Up") && laid.Contains("Turn Left"));
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void OnlyTheTwoPiecesLastPassedAreKeptBehindThePlayer()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Frames(100);
        // After 300 more frames this first piece has been destroyed, which Unity's == reports as
        // null.
        GameObject first = Play.Get<List<GameObject>>(GameManager.Instance, "list")[0];
        Play.Frames(300);
        var passed = Play.Get<List<GameObject>>(GameManager.Instance, "listToDestroy");
        Assert.Equal(2, passed.Count);
        Assert.True(first == null);
        Assert.All(passed, g => Assert.True(g.GetComponent<BlockInfo>().StartObject.transform.position.z < Player.transform.position.z));
        // Every BlockInfo in the scene belongs to one of the live pieces.
        Assert.Equal(Object.FindObjectsOfType<BlockInfo>().Length, Play.Track().Count);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void LaneChangesStayWithinTheThreeLanes()
    {
        // Lanes sit at -1.5, 0 and 1.5. Two right swipes from the centre stop at 1.5, and three
        // left swipes from there stop at -1.5, so a swipe past an edge is dropped.
        Play.Start("Endless", 3, "Jumper");
        Play.Frames(30);
        Play.Run("swipe right");
        Play.Run("swipe right");
        Play.Frames(20);
        Assert.Equal(1.5f, Player.transform.position.x, 2);
        Play.Run("swipe left");
        Play.Run("swipe left");
        Play.Run("swipe left");
        Play.Frames(30);
        Assert.Equal(-1.5f, Player.transform.position.x, 2);
        Assert.Equal(0, Engine.Errors);
    }

    /// <summary>
    /// Taps, then steps up to 2000 frames until game over; the test fails if it never comes.
    /// </summary>
    static void Die()
    {
        Play.Run("tap");
        Assert.True(Play.Until(() => Player.state == GameState.GameOver));
    }

    [Fact]
    public void EachContinueCosts500MoreAndTheNeedCoinPanelHoldsTheClock()
    {
        Play.Start("Endless", 3, "Bar");
        // Trace: 1600 coins, minus 500 for the first continue and 1000 for the second, leaves 100,
        // too few for the third at 1500.
        PlayerPrefs.SetInt("TOTAL_COIN", 1600);
        Die();
        Play.Run("click GameUI.ContinueButton");
        Play.Frames(300);
        Assert.Equal("Endless", Scene);
        Die();
        Assert.Equal("1000 coins", GameUI.Instance.CoinToContinue.text);
        Play.Run("click GameUI.ContinueButton");
        Assert.Equal(100, PlayerPrefs.GetInt("TOTAL_COIN"));
        Play.Frames(30);
        Die();
        Assert.Equal("1500 coins", GameUI.Instance.CoinToContinue.text);
        Play.Frames(100);
        Play.Run("click GameUI.ContinueButton");
        // With too few coins the panel opens and no coins are taken.
        Assert.Contains("panel NeedCoinPanel: ShowPanel", Play.View());
        Assert.Equal(100, PlayerPrefs.GetInt("TOTAL_COIN"));
        // While the panel is open the scene stays for 500 frames; once it is closed the menu loads
        // after about 240 to 260 frames.
        Play.Frames(500);
        Assert.Equal("Endless", Scene);
        Play.Run("click GameUI.CloseNeedCoinPanel");
        Play.Frames(240);
        Assert.Equal("Endless", Scene);
        Play.Frames(20);
        Assert.Equal("GameMenu", Scene);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void ATutorialDeathBanksTheCoinsAndGoesStraightToTheMenu()
    {
        Play.Start("Endless", 0);
        Play.Frames(100);
        // The seven coins set mid-run must be in TOTAL_COIN one frame after game over, with the
        // menu already loaded.
        GameUI.coinCount = 7;
        Assert.True(Play.Until(() => Player.state == GameState.GameOver, 300));
        Play.Frames(1);
        Assert.Equal("GameMenu", Scene);
        Assert.Equal(7, PlayerPrefs.GetInt("TOTAL_COIN"));
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void TheRecordCountsUpByAHundredthOfTheOldBestAndATapWaitsForIt()
    {
        Play.Start("Endless");
        // Old best 250 against a run of 400: the new best is stored at once, while the shown
        // record counts up towards 250.
        PlayerPrefs.SetFloat("BEST_DISTANCE", 250);
        GameUI.distance = 400;
        Host.Start("GameMenu");
        GameOverMenu menu = Object.FindObjectsOfType<GameOverMenu>()[0];
        Play.Frames(10);
        Assert.Equal(400, PlayerPrefs.GetFloat("BEST_DISTANCE"));
        Assert.Equal("20", menu.bestScoreMenu.text);
        // A tap during the count shows the record marker, and a tap after the count has finished
        // hides it again.
        Play.Run("tap");
        Assert.True(menu.BestScores[0].activeSelf);
        Play.Frames(120);
        Assert.Equal("250", menu.bestScoreMenu.text);
        Play.Run("tap");
        Assert.False(menu.BestScores[0].activeSelf);
        Assert.Contains("ScorePanel/distanceText: 400", Play.View());
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void GiftsAreHandedOutOnceAndTheCoinGiftIsBanked()
    {
        Play.Start("Endless");
        GameUI.distance = 0;
        // Gift 1 is coins. The first tap banks 500, and after PlayAgain resets the run counters a
        // second menu visit shows no gift box and the same total.
        Play.Gift = 1;
        Host.Start("GameMenu");
        Play.Frames(1);
        Play.Run("tap");
        Assert.Equal(500, PlayerPrefs.GetInt("TOTAL_COIN"));
        Play.Run("tap");
        Assert.Contains("ScorePanel/totalCoinText: 500", Play.View());
        GameUI.coinCount = 12;
        GameUI.distance = 300;
        Play.Run("click GameOverMenu.OnButtonClick PlayAgain");
        Play.Frames(2);
        Assert.True(GameUI.coinCount == 0 && GameUI.distance < 1);
        Host.Start("GameMenu");
        Play.Frames(1);
        Assert.Contains("ScorePanel/totalCoinText: 500", Play.View());
        Assert.DoesNotContain("gift box", Play.View());
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void PiecesAreSavedAndTheLastUnlocksTheNextCharacter()
    {
        Play.Start("Endless");
        // First pass with no saved pieces, second with "0,1,3". After the second gift the saved
        // key is deleted and the character is marked as purchased.
        foreach (string saved in new[] { "", "0,1,3" })
        {
            PlayerPrefs.SetString("OPENED_PIECES", saved);
            Play.Gift = 3;
            Host.Start("GameMenu");
            Play.Frames(1);
            Play.Run("tap");
            Assert.Equal("Collect numbers to unlock new character.", Object.FindObjectsOfType<GameOverMenu>()[0].title.text);
            Assert.Contains("character Ninja in PieceGift", Play.View());
            Play.Frames(12);
            Play.Run("tap");
        }
        Assert.Equal(1, PlayerPrefs.GetInt("isPlayer1Purchased"));
        Assert.False(PlayerPrefs.Stored.ContainsKey("OPENED_PIECES"));
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void TheAudioPoolDropsASoundWhenEverySourceIsBusy()
    {
        Play.Start("Endless");
        Play.Frames(1);
        foreach (string sound in new[] { "coin", "jump", "roll", "hey" }) AudioController.Instance.Play(sound);
        AudioSource[] sources = Object.FindObjectsOfType<AudioSource>();
        // The first source plays music and the next three take the first three sounds; "hey" lands
        // in none of them.
        Assert.Equal(new[] { "music", "coin", "jump", "roll" }, sources.Take(4).Select(s => s.clip.name));
        Assert.Null(sources[4].clip);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void TheBendSnapsOnlyBelowOneAndALaterTargetWaitsForTheFirst()
    {
        Play.Start("Level1");
        Play.Frames(1);
        curverSetter curve = GameManager.Instance.GetComponent<curverSetter>();
        // The first target is x = 1; an init target given while it is pending is ignored.
        curve.SetTarget(new Vector3(1, 0, 0));
        curve.SetInitTargetIfCanChange(new Vector3(-1, 0, 0));
        Play.Frames(50);
        // Halfway to the target of 1 after 50 frames.
        Assert.Equal(0.5f, Shader.GetGlobalVector("_Curve").x, 2);
        curve.SetCurve(new Vector3(0.2f, 0, 0));
        Play.Frames(100);
        // Setting the curve to 0.2 does not stop it from reaching the target of 1.
        Assert.Equal(1, Shader.GetGlobalVector("_Curve").x, 2);
        // Now that the first target has been reached, the same init call is accepted and the curve
        // moves down from 1.
        curve.SetInitTargetIfCanChange(new Vector3(-1, 0, 0));
        Play.Frames(10);
        Assert.True(Shader.GetGlobalVector("_Curve").x < 1);
        Assert.Equal(0, Engine.Errors);
    }
}
