// Each part of the game played once, through its own scripts as the start joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FeatureTests
{
    /// <summary>
    /// Re-reads the static PlayerController.Instance on every access, so after each Play.Start it
    /// refers to the runner of the newly started scene rather than one kept from an earlier start
    /// in the same test.
    /// </summary>
    static PlayerController Player { get { return PlayerController.Instance; } }

    [Fact]
    public void EndlessRunLaysTrackAheadClearsItBehindAndCountsDistance()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Frames(600);
        BlockInfo[] track = Object.FindObjectsOfType<BlockInfo>();
        float z = Player.transform.position.z;
        // Pieces are placed by their StartObject's z. This line needs at least one piece starting
        // more than 20 units ahead of the runner. The next line needs every remaining piece to
        // start less than 40 units behind it, so pieces further back must be gone.
        Assert.True(track.Max(b => b.StartObject.transform.position.z) > z + 20);
        Assert.True(track.Min(b => b.StartObject.transform.position.z) > z - 40);
        Assert.True(GameUI.distance > 50);
        // The label must match the distance rounded with Mathf.RoundToInt; for example, 53.6 shows
        // as "DistanceLabel: 54".
        Assert.Contains("DistanceLabel: " + Mathf.RoundToInt(GameUI.distance), Play.View());
        // Every test ends by demanding that Engine.Errors is still zero, so any error counted
        // while playing fails it even when the other checks pass.
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void WorldsEndHandOnAndWrapWithTheirCurveAndPowerUps()
    {
        Play.Start("Endless", 3, "Straight");
        // With PowerUpDistance lowered to 3 on every world, the count check at the end expects
        // roughly one power-up for each three laid pieces.
        foreach (World w in GameManager.Instance.Worlds) w.PowerUpDistance = 3;
        var laid = new List<string>();
        var seen = new HashSet<GameObject>();
        var powerUps = new HashSet<GameObject>();
        float bend = 0;
        bool paused = false;
        for (int i = 0; i < 1200; i++)
        {
            Play.Frames(1);
            // Reads GameManager's private field "list" on each frame. The seen set logs a piece
            // only on the first frame it appears, so a piece staying in the list is not repeated.
            // Spacers are skipped and "(Clone)" is stripped so names compare with the piece names
            // below.
            foreach (GameObject g in Play.Get<List<GameObject>>(GameManager.Instance, "list"))
                if (seen.Add(g) && !g.name.StartsWith("Spacer")) laid.Add(g.name.Replace("(Clone)", ""));
            // Only rotating objects that have a parent are counted, and the set keeps each object
            // once however many frames it stays alive.
            foreach (RotateObject p in Object.FindObjectsOfType<RotateObject>().Where(p => p.transform.parent != null)) powerUps.Add(p.gameObject);
            int world = Play.Get<int>(GameManager.Instance, "currentPlayerWorldIndex");
            // Once "Start World 1" has been laid while the runner is still in world 0, the run is
            // paused for 200 frames and resumed. This happens once, through the paused flag, and
            // the hand-off between worlds must still come out in order.
            if (world == 0 && laid.Contains("Start World 1") && !paused)
            {
                paused = true;
                Play.Run("click GameUI.PauseButton");
                Play.Frames(200);
                Play.Run("click GameUI.ResumeButton");
            }
            // Tracks the largest x of the global _Curve shader vector only while the runner is in
            // world 1 and before "End World 1" is laid; the check below needs this peak between
            // 1.9 and 2.
            if (world == 1 && !laid.Contains("End World 1")) bend = Mathf.Max(bend, Shader.GetGlobalVector("_Curve").x);
        }
        string[] blocks = Enumerable.Repeat("Straight", 4).ToArray();
        // Traced, this gives 13 names: Start World 0, four Straight, End World 0, Start World 1,
        // four Straight, End World 1 and Start World 0 again. The final entry shows the worlds
        // wrap back to the first.
        var expected = new[] { "Start World 0" }.Concat(blocks).Concat(new[] { "End World 0", "Start World 1" }).Concat(blocks).Concat(new[] { "End World 1", "Start World 0" });
        Assert.Equal(expected, laid.Take(13));
        Assert.InRange(bend, 1.9f, 2);
        // Uses integer division: with 30 laid pieces, at least 30 / 3 - 1 = 9 distinct power-ups
        // must have been seen.
        Assert.True(powerUps.Count >= laid.Count / 3 - 1);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void TutorialShowsItsPromptsInOrderThenHandsOnToTheWorlds()
    {
        Play.Start("Endless", 0);
        // The prompts must come back in exactly this order, and the tutorial run is given at most
        // 1300 frames.
        List<string> prompts = Play.FollowTutorial(1300);
        Assert.Equal(new[] { "SwipeLeft", "SwipeRight", "SwipeUp", "SwipeDown", "Tap", "TextInfo" }, prompts);
        Assert.Equal(1, PlayerPrefs.GetInt("SHOW_TUTORIAL"));
        Assert.False(GameManager.Instance.isTutorial);
        // Compared with == rather than Assert.Null because Unity's equality operator also treats a
        // destroyed object as null.
        Assert.True(Tutorial.Instance == null);
        Assert.Equal(0, Play.Get<int>(GameManager.Instance, "worldIndex"));
        Assert.Equal(0, Engine.Errors);
        // A turn in the tutorial doesn't change the order of the pieces after it.
        Play.Start("Endless", 0);
        World tutorial = GameManager.Instance.Tutorials;
        // Splices world 0's "Turn Left" piece between the first and second tutorial obstacles:
        // Take(1), then the turn, then Skip(1). The expected track below has Spacers between
        // pieces, and "Tutorial SwipeRight" still follows after the turn.
        tutorial.Obstacles = tutorial.Obstacles.Take(1).Append(GameManager.Instance.Worlds[0].Obstacles.First(b => b.name == "Turn Left")).Concat(tutorial.Obstacles.Skip(1)).ToArray();
        Play.Frames(30);
        Assert.Equal(new[] { "Start Tutorial", "Spacer", "Tutorial SwipeLeft", "Spacer", "Turn Left", "Spacer", "Tutorial SwipeRight" }, Play.Track());
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void SwipesChangeLaneAndABlockedSideHurtsThreeTimesToDeath()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Frames(30);
        Play.Run("swipe left");
        Play.Frames(20);
        // The xUnit precision overload rounds both values to 2 decimals. One swipe left must
        // settle the runner at x = -1.5, and a swipe right must bring it back to 0.
        Assert.Equal(-1.5f, Player.transform.position.x, 2);
        Play.Run("swipe right");
        Play.Frames(20);
        Assert.Equal(0, Player.transform.position.x, 2);
        // Picks the Rock with the lowest z among the box colliders; the runner is then run to half
        // a unit before it.
        Transform rock = Object.FindObjectsOfType<BoxCollider>().Select(c => c.transform).Where(t => t.name == "Rock").OrderBy(t => t.position.z).First();
        // Play.Until's result is asserted, so the test fails if the runner never reaches that
        // point.
        Assert.True(Play.Until(() => Player.transform.position.z > rock.position.z - 0.5f));
        Play.Run("key RightArrow");
        // Steering into the blocked side gives the RightHit trigger, resets targetSpeed to
        // startSpeed and leaves the runner at x 0. Two more hits, one frame apart, must end the
        // run, three in all.
        Assert.Equal("RightHit", Play.Model.trigger);
        Assert.Equal(Player.startSpeed, Player.targetSpeed);
        Assert.Equal(0, Player.transform.position.x, 2);
        Play.Frames(1);
        Play.Run("key RightArrow");
        Play.Frames(1);
        Play.Run("key RightArrow");
        Assert.Equal(GameState.GameOver, Player.state);
        // After a Continue the hurts count from none again and the chaser falls back.
        PlayerPrefs.SetInt("TOTAL_COIN", 500);
        Play.Frames(200);
        Play.Run("click GameUI.ContinueButton");
        Play.Frames(30);
        Play.Run("tap");
        Assert.True(Play.Until(() => Player.transform.position.z > rock.position.z - 0.5f));
        // After the Continue the chaser must have dropped more than 2 units behind in local z.
        Assert.True(Player.Chaser.transform.localPosition.z < -2);
        // The runner must still be running before each of three fresh hits and dead only after the
        // third, so the count of hits started again from none.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(GameState.Run, Player.state);
            Play.Run("key RightArrow");
            Play.Frames(1);
        }
        Assert.Equal(GameState.GameOver, Player.state);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void JumpDoubleJumpJumperPadAndRoll()
    {
        Play.Start("Endless", 3, "Jumper");
        Play.Frames(30);
        Play.Run("swipe up");
        // The Jump state must show at once, without waiting a frame; the second swipe up comes 3
        // frames into the jump.
        Assert.Equal("Jump", Play.Model.state);
        Play.Frames(3);
        Play.Run("swipe up");
        float top = 0, doubleTop = 0, padTop = 0;
        // Top is the peak before the doubleJump state appears, doubleTop the peak up to z 14, and
        // padTop the peak up to z 24. The last two waits are not asserted, but the height check
        // below still fails if they stop short.
        Assert.True(Play.Until(() => { top = Mathf.Max(top, Player.transform.position.y); return Play.Model.state == "doubleJump"; }, 100));
        Play.Until(() => { doubleTop = Mathf.Max(doubleTop, Player.transform.position.y); return Player.transform.position.z > 14; });
        Play.Until(() => { padTop = Mathf.Max(padTop, Player.transform.position.y); return Player.transform.position.z > 24; });
        // Each phase must rise more than a unit above the one before: the double jump above the
        // single jump, and the jumper pad above the double jump.
        Assert.True(top > 2 && doubleTop > top + 1 && padTop > doubleTop + 1);
        Play.Run("swipe down");
        // A swipe down halves the controller height to 1 at once. After 70 frames the height is
        // back to 2 and the state is Run again.
        Assert.Equal(1, Player.GetComponent<CharacterController>().height);
        Assert.Contains(Play.Model.state, new[] { "Roll", "Slide" });
        Play.Frames(70);
        Assert.Equal(2, Player.GetComponent<CharacterController>().height);
        Assert.Equal("Run", Play.Model.state);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void JunctionsTurnTheRunnerAndAReturnSendsItBack()
    {
        Play.Start("Endless", 3, "Turn Right", "Straight");
        Play.Frames(30);
        Play.Run("swipe left");
        Play.Steer(800);
        Assert.Equal(GameState.Run, Player.state);
        // After the junction the runner must face +x within 0.01, so its lanes now run along z.
        Assert.True(Vector3.Distance(Vector3.right, Player.transform.forward) < 0.01f);
        float middle = Player.transform.position.z;
        Play.Run("swipe left");
        Play.Frames(1);
        // A swipe left while heading +x moves toward +z. One frame later the runner may have moved
        // only up to half a unit, and after 20 more frames it must be 1.5 along, the same lane
        // width as before.
        Assert.InRange(Player.transform.position.z, middle, middle + 0.5f);
        Play.Frames(20);
        Assert.Equal(middle + 1.5f, Player.transform.position.z, 2);
        Assert.Equal(0, Engine.Errors);
        Play.Start("Endless", 3, "Return", "Jumper");
        // Waits up to 800 frames until forward.z falls below -0.99, which means the Return piece
        // has turned the runner back along -z.
        Assert.True(Play.Until(() => Player.transform.forward.z < -0.99f, 800));
        float back = Player.transform.position.z;
        Play.Run("swipe left");
        Play.Frames(400);
        Assert.Equal(GameState.Run, Player.state);
        // After 400 frames the runner must still be running, above y 0.9, and more than 30 units
        // past the point where it turned back.
        Assert.True(Player.transform.position.y > 0.9f && Player.transform.position.z < back - 30);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void TapAttackKillsAnEnemyForTenCoinsAndMovingEnemiesStartWhenReached()
    {
        Play.Start("Endless", 3, "Moving Enemies");
        Play.Frames(30);
        // Takes the enemy with the lowest positive z, the first one ahead of the start.
        Enemy enemy = Object.FindObjectsOfType<Enemy>().OrderBy(e => e.transform.position.z).First(e => e.transform.position.z > 0);
        Vector3 standing = enemy.transform.position;
        Play.Until(() => Player.transform.position.z > standing.z - 14);
        // Until the runner comes within 14 units the enemy hasn't moved. Twenty frames later its z
        // must be lower, so it started moving toward the runner only once reached.
        Assert.Equal(standing, enemy.transform.position);
        Play.Frames(20);
        Assert.True(enemy.transform.position.z < standing.z);
        Play.Until(() => enemy.transform.position.z - Player.transform.position.z < 3);
        // A tap once the gap is under 3 units must give exactly 10 coins, throw the enemy above y
        // 1, disable its MovingEnemy and leave the runner running.
        Play.Run("tap");
        Play.Frames(30);
        Assert.Equal(10, GameUI.coinCount);
        Assert.True(enemy.transform.position.y > 1);
        Assert.False(enemy.GetComponent<MovingEnemy>().enabled);
        Assert.Equal(GameState.Run, Player.state);
        // The block still ends the run within 300 frames, with the Dead trigger.
        Assert.True(Play.Until(() => Player.state == GameState.GameOver, 300));
        Assert.Equal("Dead", Play.Model.trigger);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void CoinsShowWhenNearAndArePickedUpCountedAndFlown()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Frames(200);
        CoinScript[] coins = Object.FindObjectsOfType<CoinScript>();
        // Assert.Equal on two booleans: each coin's renderer must be enabled exactly when the coin
        // is within 15 units of the runner, and disabled otherwise.
        Assert.All(coins, c => Assert.Equal(Vector3.Distance(c.transform.position, Player.transform.position) <= 15, c.GetComponent<Renderer>().enabled));
        // A CoinMoving appears once a coin is picked up. The label must then show the current
        // coinCount.
        Assert.True(Play.Until(() => Object.FindObjectsOfType<CoinMoving>().Length > 0, 400));
        Assert.Contains("CoinLabel: " + GameUI.coinCount, Play.View());
        Assert.True(GameUI.coinCount > 0);
        CoinMoving flying = Object.FindObjectsOfType<CoinMoving>()[0];
        Play.Frames(25);
        // The flying coin must be destroyed within 25 frames; == null is the Unity test for a
        // destroyed object.
        Assert.True(flying == null);
        Assert.Equal(0, Engine.Errors);
    }

    static int Lasts(GameItem item)
    {
        // Frames is raised on every call of the predicate, including the call that sees the item
        // changed. With a one-call-per-frame loop this measures the item's lifetime in frames,
        // capped near 1500.
        int frames = 0;
        Play.Until(() => { frames++; return Play.Item != item; }, 1500);
        return frames;
    }

    /// <summary>A run in which the player picks up this power-up, and no other after it.</summary>
    static void Pick(string powerUp, GameItem item)
    {
        Play.Start("Endless", 3, "Straight");
        Play.PowerUp(powerUp);
        Assert.True(Play.Until(() => Play.Item == item));
        // Setting timeToGeneratePowerup to 1000 after the pick is what keeps another power-up from
        // arriving during the measurement.
        GameManager.Instance.timeToGeneratePowerup = 1000;
    }

    [Fact]
    public void PowerUpsEndWithTheItemPanelAndStoredUpgradesLastLonger()
    {
        Play.Start("Endless", 3, "Straight");
        // One stored magnet upgrade makes this magnet last 1120 to 1130 frames, against 745 to 755
        // for the unupgraded multiplier below. The stored value must be spent back to 0 when the
        // magnet ends.
        PlayerPrefs.SetInt("MAGNET_TIME", 1);
        Play.PowerUp("Magnet");
        Assert.True(Play.Until(() => Play.Item == GameItem.Magnet));
        GameManager.Instance.timeToGeneratePowerup = 1000;
        // TrackerCoin must be active while the magnet runs and inactive once it ends.
        Assert.True(Player.TrackerCoin.activeSelf);
        Assert.Contains("item: magnet", Play.View());
        Assert.InRange(Lasts(GameItem.Magnet), 1120, 1130);
        Assert.Equal(0, PlayerPrefs.GetInt("MAGNET_TIME"));
        Assert.False(Player.TrackerCoin.activeSelf);
        Pick("Multiplier", GameItem.Multiplier);
        Assert.InRange(Lasts(GameItem.Multiplier), 745, 755);
        Pick("MagicShoe", GameItem.MagicShoe);
        Play.Run("swipe up");
        float top = 0;
        // Follows the jump until the runner comes back below y 1.01, at most 100 frames; with the
        // MagicShoe the peak must pass 3.5.
        Play.Until(() => { top = Mathf.Max(top, Player.transform.position.y); return Player.transform.position.y < 1.01f; }, 100);
        Assert.True(top > 3.5f);
        // The "SkateBoard" power-up is read back as GameItem.SurfBoard. The Skate state lasts 1120
        // to 1130 frames, then returns to Run.
        Pick("SkateBoard", GameItem.SurfBoard);
        Assert.Equal("Skate", Play.Model.state);
        Assert.InRange(Lasts(GameItem.SurfBoard), 1120, 1130);
        Assert.Equal("Run", Play.Model.state);
        Assert.Equal(0, Engine.Errors);
        Play.Start("Endless", 3, "Straight");
        Play.PowerUp("Box");
        // A Box power-up must set Play.Gift to a non-zero value.
        Assert.True(Play.Until(() => Play.Gift != 0));
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void AMagnetLeavesTheTrackBesideTheRunnerInPlace()
    {
        Play.Start("Endless", 3, "Return", "Jumper");
        Play.PowerUp("Magnet");
        // The interval of 1 makes power-ups keep coming, until a magnet happens to be active just
        // as the runner turns back.
        GameManager.Instance.timeToGeneratePowerup = 1;
        Vector3 heading = Player.transform.forward;
        Assert.True(Play.Until(() =>
        {
            // Heading holds the forward of the previous call. A dot product below -0.99 means the
            // runner reversed since then, at the Return piece, and the swipe left answers it
            // there.
            bool back = Vector3.Dot(heading, Player.transform.forward) < -0.99f;
            if (back) Play.Run("swipe left");
            heading = Player.transform.forward;
            return back && Play.Item == GameItem.Magnet;
        }));
        Play.Frames(400);
        // Four hundred frames on, the runner must still be running at ground height, above y 0.9,
        // so the magnet has left the track beside it in place.
        Assert.Equal(GameState.Run, Player.state);
        Assert.True(Player.transform.position.y > 0.9f);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void JetpackLaysItsOwnTrackAndFliesOverIt()
    {
        Pick("JetPack", GameItem.JetPack);
        Play.Frames(60);
        // During the jetpack the runner flies at y 5 (1 decimal), in the jetPackFly state, over a
        // track made only of "Jetpack" pieces.
        Assert.Equal(5, Player.transform.position.y, 1);
        Assert.Equal("jetPackFly", Play.Model.state);
        Assert.All(Play.Track(), n => Assert.Equal("Jetpack", n));
        int coins = GameUI.coinCount;
        Play.Frames(300);
        // Flying must collect more than 5 coins in 300 frames, and the jetpack must then end
        // within 300 to 420 frames.
        Assert.True(GameUI.coinCount > coins + 5);
        Assert.InRange(Lasts(GameItem.JetPack), 300, 420);
        Play.Frames(200);
        // Two hundred frames after the jetpack ends, Straight pieces are back and the runner runs
        // again at y 1.
        Assert.Contains("Straight", Play.Track());
        Assert.Equal(1, Player.transform.position.y, 1);
        Assert.Equal(GameState.Run, Player.state);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void AJumpOnAJumpableSwingsCollectsWhatItPassesAndEndJumpableEndsIt()
    {
        Play.Start("Endless", 3, "Swing");
        // Waits for the player's private isJumpable flag before swiping up, so the jump starts the
        // swing rather than a plain jump.
        Assert.True(Play.Until(() => Play.Get<bool>(Player, "isJumpable")));
        Play.Run("swipe up");
        Assert.Equal(GameItem.Swing, Play.Item);
        Play.Frames(30);
        Assert.Equal(5, Player.transform.position.y, 1);
        Assert.Equal("Swing", Play.Model.state);
        Assert.True(Play.Until(() => Play.Item == GameItem.None, 300));
        // The swing passes exactly 3 coins, and all of them are counted by the time the item ends.
        Assert.Equal(3, GameUI.coinCount);
        Assert.Equal("Run", Play.Model.state);
        Play.Frames(100);
        Assert.Equal(1, Player.transform.position.y, 1);
        Assert.Equal(GameState.Run, Player.state);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void AnObstacleKillsAndASkateboardIsALifeThatLaysTheWorldAgain()
    {
        Play.Start("Endless", 3, "Bar");
        PlayerPrefs.SetInt("SURBOARD_COUNT", 1);
        Play.Frames(5);
        Play.Run("click GameUI.OnSkateBoardButton");
        Assert.Equal("Skate", Play.Model.state);
        List<GameObject> laid = null;
        // Each poll copies the list before stepping a frame. When the board is lost, laid
        // therefore holds the pieces present just before that frame.
        Assert.True(Play.Until(() => { laid = Play.Get<List<GameObject>>(GameManager.Instance, "list").ToList(); Play.Frames(1); return !Play.Get<bool>(Player, "isSkateBoard"); }));
        Assert.Equal(GameState.Run, Player.state);
        // All of those pieces must be destroyed (Unity's == null), and a new track of at least 6
        // pieces is laid without "Start World 0", so the world is laid again rather than
        // restarted.
        Assert.All(laid, g => Assert.True(g == null));
        Assert.True(Play.Track().Count >= 6);
        Assert.DoesNotContain("Start World 0", Play.Track());
        // The Bar still kills the runner later, with the Dead trigger and the LosePanel shown.
        Assert.True(Play.Until(() => Player.state == GameState.GameOver));
        Assert.Equal("Dead", Play.Model.trigger);
        Assert.Contains("panel LosePanel: ShowPanel", Play.View());
        Assert.Equal(0, Engine.Errors);
        Play.Start("Endless", 0);
        PlayerPrefs.SetInt("SURBOARD_COUNT", 1);
        Play.Frames(5);
        Play.Run("click GameUI.OnSkateBoardButton");
        Assert.True(Play.Until(() => !Play.Get<bool>(Player, "isSkateBoard")));
        // When a board is lost during the tutorial, the tutorial must still run through to its
        // last prompt, and the runner stays in world 0.
        Assert.Equal("TextInfo", Play.FollowTutorial(1300).Last());
        Assert.Equal(0, Play.Get<int>(GameManager.Instance, "currentPlayerWorldIndex"));
        Assert.Equal(0, Engine.Errors);
        // A life taken in the tutorial while the first world is laid ahead.
        Play.Start("Endless", 0);
        // Leaving only "Tutorial Tap" makes the tutorial short enough that the first world is
        // already laid when the board is lost. The relaid track must still open with "End
        // Tutorial" and then "Start World 0".
        GameManager.Instance.Tutorials.Obstacles = GameManager.Instance.Tutorials.Obstacles.Where(b => b.name == "Tutorial Tap").ToArray();
        PlayerPrefs.SetInt("SURBOARD_COUNT", 1);
        Play.Frames(5);
        Play.Run("click GameUI.OnSkateBoardButton");
        Assert.True(Play.Until(() => !Play.Get<bool>(Player, "isSkateBoard")));
        Assert.Equal(GameState.Run, Player.state);
        Assert.Equal(new[] { "End Tutorial", "Start World 0" }, Play.Track().Take(2));
        Assert.Equal(0, Engine.Errors);
    }

    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    [Fact]
    public void LosePanelCountsDownToTheMenuWithTheCoinsBankedOrContinuesFor500Coins()
    {
        Play.Start("Endless", 3, "Bar");
        PlayerPrefs.SetInt("TOTAL_COIN", 600);
        Assert.True(Play.Until(() => Player.state == GameState.GameOver));
        Assert.Contains("panel LosePanel: ShowPanel", Play.View());
        Assert.Equal("500 coins", GameUI.Instance.CoinToContinue.text);
        Play.Frames(125);
        // After 125 frames on the lose panel the clock must be filled to 0.4, compared to 1
        // decimal.
        Assert.Equal(0.4f, GameUI.Instance.Clock.fillAmount, 1);
        Play.Run("click GameUI.ContinueButton");
        // Continue takes 500 coins: 600 - 500 = 100. After 30 frames the runner waits in Begin
        // until a tap starts it running.
        Assert.Equal(100, PlayerPrefs.GetInt("TOTAL_COIN"));
        Play.Frames(30);
        Assert.Equal(GameState.Begin, Player.state);
        Play.Run("tap");
        Assert.Equal(GameState.Run, Player.state);
        // With 7 coins on the second death and no Continue, the scene is still Endless after 270
        // frames and is GameMenu 10 frames later. The coins are banked: 100 + 7 = 107.
        GameUI.coinCount = 7;
        Assert.True(Play.Until(() => Player.state == GameState.GameOver));
        Play.Frames(270);
        Assert.Equal("Endless", Scene);
        Play.Frames(10);
        Assert.Equal("GameMenu", Scene);
        Assert.Equal(107, PlayerPrefs.GetInt("TOTAL_COIN"));
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void PauseResumeRestartAndQuitWithTheInterstitial()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Frames(150);
        Play.Run("click GameUI.PauseButton");
        Assert.Equal(GameState.Pause, Player.state);
        Vector3 at = Player.transform.position;
        Play.Frames(50);
        // Position must be unchanged over 50 paused frames and must move on within 10 frames of
        // the resume.
        Assert.Equal(at, Player.transform.position);
        Assert.Contains("panel PausePanel: ShowPanel", Play.View());
        Play.Run("click GameUI.ResumeButton");
        Play.Frames(10);
        Assert.True(Player.transform.position.z > at.z);
        Assert.Contains("panel PausePanel: HidePanel", Play.View());
        // The count of shown ads is taken before Reset and Quit. Together they must raise it by
        // exactly 2.
        int shown = AdsController.shown;
        Assert.True(GameUI.coinCount > 0);
        Play.Run("click GameUI.ResetButton");
        Play.Frames(2);
        Assert.Equal("Endless", Scene);
        // A restart reloads Endless with the distance back below 1 and coinCount back to 0.
        Assert.True(GameUI.distance < 1);
        Assert.Equal(0, GameUI.coinCount);
        Play.Run("click GameUI.QuitButton");
        Play.Frames(1);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(shown + 2, AdsController.shown);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void StoredSkateboardsShowTheButtonThatUsesOne()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Frames(2);
        // With no boards stored, the button is hidden. F9 stores boards, and after a reset the
        // button shows.
        Assert.False(GameUI.Instance.SkateBoardButton.activeSelf);
        Play.Run("key F9");
        Play.Run("click GameUI.ResetButton");
        Play.Frames(2);
        Assert.True(GameUI.Instance.SkateBoardButton.activeSelf);
        Play.Run("click GameUI.OnSkateBoardButton");
        // F9 stores 10 boards, as the test-keys test shows, so using one leaves 9, hides the
        // button again and shows the board on the player model.
        Assert.Equal(9, PlayerPrefs.GetInt("SURBOARD_COUNT"));
        Assert.False(GameUI.Instance.SkateBoardButton.activeSelf);
        Assert.Equal("Skate", Play.Model.state);
        Assert.True(Player.GetComponentsInChildren<PlayerInfo>()[0].SkateBoard.activeSelf);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void LevelsOpenInOrderAndTheDestinationWinsTheNext()
    {
        Play.Start("MainMenu");
        Play.Frames(1);
        Image[] buttons = Object.FindObjectsOfType<Image>();
        // A full green channel marks an open level button. Only the first of the three is open at
        // the start, and selecting locked level 2 leaves the scene on MainMenu.
        Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.color.g == 1).ToArray());
        Play.Run("click LevelSelector.SelectLevel 2");
        Play.Frames(1);
        Assert.Equal("MainMenu", Scene);
        Play.Run("click LevelSelector.SelectLevel 1");
        Play.Frames(2);
        Assert.Equal("Level1", Scene);
        Assert.Contains("LosePanel/SubTitle: LEVEL 1", Play.View());
        // Level scenes reuse the lose panel with a "LEVEL 1" subtitle and hide the distance label.
        Assert.False(GameUI.Instance.DistanceLabel.gameObject.activeInHierarchy);
        Assert.True(Play.Until(() => Player.state == GameState.GameWin));
        // Reaching the destination wins and stores CurrentLevel as 1; the win panel's coin label
        // reads 3 here and 6 after level 2.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Contains("panel WinPanel: ShowPanel", Play.View());
        Assert.Contains("WinPanel/LabelCoin: 3", Play.View());
        Play.Run("click GameUI.NextLevel");
        Play.Frames(1);
        Assert.Equal("Level2", Scene);
        Assert.True(Play.Until(() => Player.state == GameState.GameWin));
        Assert.Contains("WinPanel/LabelCoin: 6", Play.View());
        Play.Run("click GameUI.NextLevel");
        Play.Frames(1);
        Assert.True(Play.Until(() => Player.state == GameState.GameWin));
        Play.Run("click GameUI.NextLevel");
        Play.Frames(2);
        Assert.Equal("Level3", Scene);
        Play.Run("click GameUI.QuitButton");
        Play.Frames(2);
        // Back in the menu, the second button is now green, and selecting level 2 loads Level2
        // directly.
        Assert.True(Object.FindObjectsOfType<Image>()[1].color.g == 1);
        Play.Run("click LevelSelector.SelectLevel 2");
        Play.Frames(1);
        Assert.Equal("Level2", Scene);
        Assert.Equal(0, Engine.Errors);
    }

    static string Title { get { return Object.FindObjectsOfType<GameOverMenu>()[0].title.text; } }

    [Fact]
    public void GameMenuCountsTheRecordOpensTheGiftAndShowsAndSubmitsTheScores()
    {
        Play.Start("Endless", 3, "Bar");
        // A stored best of 10 makes this run a new record, so the record title must show and
        // BEST_DISTANCE must become this run's distance, compared after rounding.
        PlayerPrefs.SetFloat("BEST_DISTANCE", 10);
        Play.PowerUp("Box");
        // The interval of 1 keeps power-ups coming; after the Box is picked up, the run ends on
        // the Bar and reaches GameMenu.
        GameManager.Instance.timeToGeneratePowerup = 1;
        Assert.True(Play.Until(() => Scene == "GameMenu"));
        // Gift and coins are read before the gift is opened, so the change can be measured. Gift 3
        // needs one extra tap.
        int gift = Play.Gift, coins = PlayerPrefs.GetInt("TOTAL_COIN");
        Play.Frames(1);
        Assert.Equal("Congratulations! You just hit a new record.", Title);
        Assert.Equal(Mathf.RoundToInt(GameUI.distance), Mathf.RoundToInt(PlayerPrefs.GetFloat("BEST_DISTANCE")));
        Play.Frames(15);
        Play.Run("tap");
        Assert.Equal("You got a gift box!", Title);
        Play.Run("tap");
        Play.Frames(12);
        Play.Run("tap");
        if (gift == 3) Play.Run("tap");
        // Indexed by gift - 1: gift 1 adds 500 coins and the others add none. Gift 2 adds one
        // board, and gift 3 adds one character to OPENED_PIECES.
        Assert.Equal(new[] { 500, 0, 0 }[gift - 1], PlayerPrefs.GetInt("TOTAL_COIN") - coins);
        Assert.Equal(gift == 2 ? 1 : 0, PlayerPrefs.GetInt("SURBOARD_COUNT"));
        Assert.Equal(gift == 3 ? 1 : 0, PlayerPrefs.GetString("OPENED_PIECES").Length);
        string view = Play.View();
        Assert.Contains("ScorePanel/distanceText: " + Mathf.RoundToInt(GameUI.distance), view);
        Assert.Contains("ScorePanel/totalCoinText: " + PlayerPrefs.GetInt("TOTAL_COIN"), view);
        // The last leaderboard score must be the distance cut to a whole number by the cast to
        // long, not rounded.
        Assert.Equal((long)GameUI.distance, SA_Singleton<GooglePlayManager>.instance.scores["YOUR_LEADERBOARD_ID"].Last());
        Assert.Contains("achievements: YOUR_ACHIEVEMENT_ID_1;", view);
        Play.Run("click GameOverMenu.OnButtonClick Leaderboard");
        Play.Run("click GameOverMenu.OnButtonClick FbShare");
        Play.Run("click GameOverMenu.OnButtonClick FbLike");
        view = Play.View();
        Assert.Contains("leaderboard shown: YOUR_LEADERBOARD_ID", view);
        Assert.Contains("share: " + AndroidSocialGate.caption + " / ", view);
        Assert.Contains("url: https://www.facebook.com/example-games-studio", view);
        int shown = AdsController.shown;
        Play.Run("click GameOverMenu.OnButtonClick PlayAgain");
        Play.Frames(1);
        Assert.Equal("Endless", Scene);
        // Host.Start reloads GameMenu so that Home can be clicked. PlayAgain and Home each raise
        // the shown-ads count by one, 2 in all.
        Host.Start("GameMenu");
        Play.Run("click GameOverMenu.OnButtonClick Home");
        Play.Frames(1);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(shown + 2, AdsController.shown);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void AudioPlaysMusicOneShotsAndALongEffectAtStoredVolumes()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Frames(2);
        AudioSource[] sources = Object.FindObjectsOfType<AudioSource>();
        // The first AudioSource found must be the looping music. The volume setters must apply to
        // it and store MUSIC and SOUND_EFFECT.
        Assert.True(sources[0].isPlaying && sources[0].loop);
        Play.Run("click AudioController.SetMusicVolumn 0.3");
        Play.Run("click AudioController.SetEffectVolumn 0.6");
        Assert.Equal(0.3f, sources[0].volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MUSIC"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("SOUND_EFFECT"));
        Play.Run("swipe left");
        // Single requires exactly one source playing the swipe clip, at the effect volume of 0.6,
        // and that clip must stop within 25 frames.
        AudioSource swipe = sources.Single(a => a.isPlaying && a.clip.name == "swipe");
        Assert.Equal(0.6f, swipe.volume);
        Play.Frames(25);
        Assert.False(swipe.isPlaying);
        Play.Run("click AudioController.PlayLongEffect JetPower");
        Play.Frames(100);
        // The long effect plays on the fifth source found and is still playing after 100 frames;
        // StopLongEffect stops it at once.
        Assert.True(sources[4].isPlaying && sources[4].clip.name == "JetPower");
        Play.Run("click AudioController.StopLongEffect");
        Assert.False(sources[4].isPlaying);
        Play.Run("click GameUI.ResetButton");
        Play.Frames(2);
        // After a reset, the new music source must start again at the stored 0.3.
        Assert.Equal(0.3f, Object.FindObjectsOfType<AudioSource>()[0].volume);
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void TestKeysAddCoinsAndBoardsAndClearCoins()
    {
        Play.Start("Endless", 3, "Straight");
        Play.Run("key F10");
        Play.Frames(1);
        Play.Run("key F10");
        // Two F10 presses, one frame apart, leave TOTAL_COIN at 1000, and F9 stores 10 boards.
        Assert.Equal(1000, PlayerPrefs.GetInt("TOTAL_COIN"));
        Play.Run("key F9");
        Assert.Equal(10, PlayerPrefs.GetInt("SURBOARD_COUNT"));
        Play.Run("key F5");
        Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_COIN"));
        // F5 clears the coins only; the prefs dump must still list the 10 boards.
        Assert.Contains("SURBOARD_COUNT = 10", Play.Run("prefs"));
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void SceneryTurnsScrollsFlashesAndExplosionsPushPieces()
    {
        Play.Start("Endless", 3, "Straight");
        Light flash = Object.FindObjectsOfType<Light>()[0];
        Play.Frames(5);
        // The first light found flashes: range 15 after 5 frames and 0 after 35.
        Assert.Equal(15, flash.range);
        Play.Frames(30);
        Assert.Equal(0, flash.range);
        Assert.True(Object.FindObjectsOfType<ScrollingBG>()[0].GetComponent<Renderer>().material.mainTextureOffset.y > 0);
        Transform box = Object.FindObjectsOfType<RotateObject>()[0].transform, coin = Object.FindObjectsOfType<Rotate>()[0].transform;
        Quaternion boxTurn = box.rotation, coinTurn = coin.rotation;
        Play.Frames(1);
        // Both the RotateObject and the Rotate objects must turn between two consecutive frames.
        Assert.NotEqual(boxTurn.y, box.rotation.y);
        Assert.NotEqual(coinTurn.y, coin.rotation.y);
        // Takes the first box collider tagged CanDestroy. After key Q and 20 frames it must have
        // moved 1 to 3 units along +x, and no PhysicalExplosion may remain.
        Transform piece = Object.FindObjectsOfType<BoxCollider>().First(c => c.CompareTag("CanDestroy")).transform;
        Vector3 at = piece.position;
        Play.Run("key Q");
        Play.Frames(20);
        Assert.InRange(piece.position.x, at.x + 1, at.x + 3);
        Assert.Empty(Object.FindObjectsOfType<PhysicalExplosion>());
        ExplosionControl control = Object.FindObjectsOfType<ExplosionControl>()[0];
        Play.Run("key W");
        // Key W must show wall2 and hide wall1, and key E must show explosion2.
        Assert.True(control.wall2.activeSelf && !control.wall1.activeSelf);
        Play.Run("key E");
        Assert.True(control.explosion2.activeSelf);
        Assert.Equal(0, Engine.Errors);
    }
}
