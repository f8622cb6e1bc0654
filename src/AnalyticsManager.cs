/*
 * Tracks round timings and per-session tallies and posts them as Unity Analytics custom events:
 * one "Round End" event per finished round and one "Session End" summary. It is a lazily created
 * plain singleton, not a component, so its state lasts as long as the process. RoundStart should
 * come before each RoundEnd, because the duration is measured from the stored start time.
 * SessionEnd reports the most frequent player count and versus mode, the number of rounds and the
 * times, each also as a coarse bucket string.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsManager
{

    // Singelton Instance
    //--------------------------------

    private static AnalyticsManager _instance;
    /// <summary>
    /// Created on first access; every later access returns the same object.
    /// </summary>
    public static AnalyticsManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AnalyticsManager();
            return _instance;
        }
    }

    // Start and End of the current Round
    //--------------------------------

    private float roundStartTime;
    /// <summary>
    /// Time.time at the most recent RoundEnd, which SessionEnd reports as the session length, so
    /// that length runs from game start to the end of the last round.
    /// </summary>
    private float roundEndTime;

    private float totalPlaytime;
    /// <summary>
    /// Stays zero until a round ends, and SessionEnd posts nothing while it is zero.
    /// </summary>
    private int roundCount;

    // How many time did each player count occour in this session
    private Dictionary<int, int> playerCounts = new Dictionary<int, int>();

    // How many time did each versus mode occour in this session
    private Dictionary<VSMode, int> versusModeCounts = new Dictionary<VSMode, int>();

    /// <summary>
    /// Marks the start time for the next RoundEnd; if it is never called, the start stays at 0 and
    /// the duration covers all time since launch.
    /// </summary>
    public void RoundStart()
    {
        roundStartTime = Time.time;
    }

    // Player Count, number
    // Player Count, string
    // Versus Mode, string
    // Duration,  number
    // Duration, minute segment, string
    // Duration, second segment, string
    public void RoundEnd(int playerCount, VSMode vsMode)
    {
        roundEndTime = Time.time;

        // For example, a start of 10 s and an end of 95 s give 85 s, sent as "1 min" and "80s".
        float duration = Time.time - roundStartTime;
        totalPlaytime += duration;
        roundCount++;

        // These tallies feed GetMaxDictionaryEntry when the session ends.
        IncrementDictionary<int>(playerCounts, playerCount);
        IncrementDictionary<VSMode>(versusModeCounts, vsMode);

        string eventName = "Round End";
        Dictionary<string, object> eventData = new Dictionary<string, object>()
        {
            {"Player Count", playerCount },
            {"Player Count string", playerCount + " players" },
            {"Versus Mode", vsMode.ToString() },
            {"Duration", duration },
            { "Duration minute segment", CreateRoundMinuteString(duration)},
            { "Duration second segment", CreateRoundSecondString(duration)},
        };
        // Post the event
        AnalyticsResult result = Analytics.CustomEvent(eventName, eventData);

        // A failed post is only logged as an error; play goes on.
        DebugUtil.Assert(result == AnalyticsResult.Ok, "Round end success: {0}", result);
    }

    public void SessionEnd()
    {
        // Without rounds the tallies are empty, so there is nothing to summarise.
        if (roundCount == 0)
            return;

        // Get the most popular entries
        int playerCount = GetMaxDictionaryEntry(playerCounts);
        VSMode vsMode = GetMaxDictionaryEntry(versusModeCounts);

        // Post event
        string eventName = "Session End";
        Dictionary<string, object> eventData = new Dictionary<string, object>()
        {
            { "Player Count", playerCount },
            { "Player Count string", playerCount + " players" },
            { "Versus Mode", vsMode.ToString() },
            { "Round Count", roundCount },
            { "Round Count segment", CreateSessionRoundCountString(roundCount) },
            { "Session Length", roundEndTime / 60f },
            { "Session Length segment", CreateSeessionMinuteString(roundEndTime) },
            { "Total Playtime", totalPlaytime / 60f },
            { "Total Playtime segment", CreateSeessionMinuteString(totalPlaytime) },
        };
        // Post the event
        AnalyticsResult result = Analytics.CustomEvent(eventName, eventData);

        DebugUtil.Assert(result == AnalyticsResult.Ok, "Session end success: {0}", result);
    }

    private string CreateRoundMinuteString(float seconds)
    {
        // Each of 0 to 4 minutes gets its own bucket; for example, 250 s gives "4 min" and 310 s
        // gives "5+ min".
        int minute = Mathf.FloorToInt(seconds / 60);
        if (minute > 4)
            return "5+ min";
        return minute + " min";
    }

    private string CreateRoundSecondString(float seconds)
    {
        // Floors to steps of 20 s, so 299 s gives "280s"; 300 s or more gives "300+ s".
        int roundedValue = Mathf.FloorToInt(seconds / 20) * 20;
        if (roundedValue >= 300)
            return "300+ s";
        return roundedValue + "s";
    }

    private string CreateSeessionMinuteString(float seconds)
    {
        // Is less than 30min
        int minute = Mathf.FloorToInt(seconds / 60);
        if (minute < 30)
            return Mathf.FloorToInt(minute / 5) * 5 + " min";
        // Is less the 60min
        else if (minute < 60)
            return Mathf.FloorToInt(minute / 10) * 10 + " min";
        // Is less then 180min
        else if (minute < 180)
            return Mathf.FloorToInt(minute / 30) * 30 + " min";
        // Is bigger than 180min
        else
            return "180+ min";
    }

    private string CreateSessionRoundCountString(int roundCount)
    {
        // Counts 1 to 9 stay exact and 10 to 49 fall into steps of 5, so 23 gives "20 rounds".
        if (roundCount >= 50)
            return "50+ rounds";
        if (roundCount >= 10)
            return Mathf.FloorToInt(roundCount / 5) * 5 +" rounds";
        return roundCount + " rounds";
    }

    // Expects every enum in T to be unique
    private T GetMaxDictionaryEntry<T>(Dictionary<T, int> dictinary)
    {
        // Because the comparison is strict, a tie keeps the entry met first during enumeration; an
        // empty dictionary returns default(T).
        T result = default(T);
        int currentValue = int.MinValue;

        foreach (var entry in dictinary)
        {
            if (entry.Value > currentValue)
            {
                currentValue = entry.Value;
                result = entry.Key;
            }
        }
        return result;
    }

    private void IncrementDictionary<T>(Dictionary<T, int> dictionary, T key)
    {
        // A new key starts at 0 so that the increment makes it 1.
        if (!dictionary.ContainsKey(key))
            dictionary.Add(key, 0);
        dictionary[key]++;
    }
}
