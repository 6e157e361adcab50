/*
 * Static accessors for saved game statistics. Each property reads or writes its own PlayerPrefs
 * key on every access, with no caching. Missing keys default to zero, except BestRank. The setters
 * never call PlayerPrefs.Save, so values reach disk whenever Unity or other code next flushes
 * PlayerPrefs.
 */
using UnityEngine;

public class ScoreManager
{
    #region CLASS MEMBERS AND PROPERTIES


    public static int LastKill
    {
        get { return PlayerPrefs.GetInt("LastKill", 0); }
        set { PlayerPrefs.SetInt("LastKill", value); }
    }

    public static int BestKill
    {
        get { return PlayerPrefs.GetInt("BestKill", 0); }
        set { PlayerPrefs.SetInt("BestKill", value); }
    }

    public static int TotalKillCount
    {
        get { return PlayerPrefs.GetInt("TotalKillCount", 0); }
        set { PlayerPrefs.SetInt("TotalKillCount", value); }
    }

    public static int LastRank
    {
        get { return PlayerPrefs.GetInt("LastRank", 0); }
        set { PlayerPrefs.SetInt("LastRank", value); }
    }

    public static int LastLevel
    {
        get { return PlayerPrefs.GetInt("LastLevel", 0); }
        set { PlayerPrefs.SetInt("LastLevel", value); }
    }

    /// <summary>
    /// BestRank defaults to int.MaxValue, so the first real rank always compares as lower, and
    /// therefore better, when checked with a less-than test.
    /// </summary>
    public static int BestRank
    {
        get { return PlayerPrefs.GetInt("BestRank", int.MaxValue); }
        set { PlayerPrefs.SetInt("BestRank", value); }
    }

    public static int LastScore
    {
        get { return PlayerPrefs.GetInt("LastScore", 0); }
        set { PlayerPrefs.SetInt("LastScore", value); }
    }

    public static int BestScore
    {
        get { return PlayerPrefs.GetInt("BestScore", 0); }
        set { PlayerPrefs.SetInt("BestScore", value); }
    }

    public static float LastSurviveTime
    {
        get { return PlayerPrefs.GetFloat("LastSurviveTime", 0); }
        set { PlayerPrefs.SetFloat("LastSurviveTime", value); }
    }

    public static float BestSurviveTime
    {
        get { return PlayerPrefs.GetFloat("BestSurviveTime", 0); }
        set { PlayerPrefs.SetFloat("BestSurviveTime", value); }
    }

    /// <summary>
    /// TotalPlayTime is stored as a float through PlayerPrefs.SetFloat, like the survive times,
    /// rather than as an integer count.
    /// </summary>
    public static float TotalPlayTime
    {
        get { return PlayerPrefs.GetFloat("TotalPlayTime", 0); }
        set { PlayerPrefs.SetFloat("TotalPlayTime", value); }
    }

    #endregion CLASS MEMBERS AND PROPERTIES
}
