// Stand-in for the Google Play games services (sign-in, leaderboards, achievements): connect()
// always succeeds, and the manager keeps what it was asked.
using System;
using System.Collections.Generic;

public class SA_Singleton<T> where T : new()
{
    static T single;
    public static T instance { get { if (single == null) single = new T(); return single; } }
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
}

public class GooglePlayConnection
{
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = r => { };

    public void connect()
    {
        state = GPConnectionState.STATE_CONNECTED;
        ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = true });
    }
}

public class GooglePlayManager
{
    /// <summary>The scores submitted to each leaderboard, in order.</summary>
    public Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
    public List<string> achievements = new List<string>();
    public string shownLeaderboard;

    public void SubmitScoreById(string id, long score)
    {
        if (!scores.ContainsKey(id)) scores[id] = new List<long>();
        scores[id].Add(score);
    }

    public void UnlockAchievementById(string id) { if (!achievements.Contains(id)) achievements.Add(id); }
    public void ShowLeaderBoardById(string id) { shownLeaderboard = id; }
}
