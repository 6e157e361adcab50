/*
 * Exposes PlayerPrefs keys as static properties with no caching, so each get reads storage and
 * each set writes it. Keys that were never set return the defaults shown.
 */
using UnityEngine;

public class DataManager
{
	public static string LastDailyPlayDate
	{
		// Returns "None" until a date string has been stored.
		get { return PlayerPrefs.GetString("LastDailyPlayDate", "None"); }
		set { PlayerPrefs.SetString("LastDailyPlayDate", value); }
	}

	public static int ConsecutiveDailyPlay
	{
		// Defaults to 1, not 0, when nothing has been stored.
		get { return PlayerPrefs.GetInt("ConsecutiveDailyPlay", 1); }
		set { PlayerPrefs.SetInt("ConsecutiveDailyPlay", value); }
	}

	public static int UnlockedSkinCount
	{
		get { return PlayerPrefs.GetInt("UnlockedSkinCount", 0); }
		set { PlayerPrefs.SetInt("UnlockedSkinCount", value); }

	}

	public static int InterstitialAdCount
	{
		get { return PlayerPrefs.GetInt("InterstitialAdCount", 0); }
		set { PlayerPrefs.SetInt("InterstitialAdCount", value); }
	}
	public static int RewardedAdCount
	{
		get { return PlayerPrefs.GetInt("RewardedAdCount", 0); }
		set { PlayerPrefs.SetInt("RewardedAdCount", value); }
	}
	public static int TotalPlayCount
	{
		get { return PlayerPrefs.GetInt("TotalPlayCount", 0); }
		set { PlayerPrefs.SetInt("TotalPlayCount", value); }
	}
	public static int TotalReviveCount
	{
		get { return PlayerPrefs.GetInt("TotalReviveCount", 0); }
		set { PlayerPrefs.SetInt("TotalReviveCount", value); }
	}
	public static int TotalStartStrongerCount
	{
		get { return PlayerPrefs.GetInt("TotalStartStrongerCount", 0); }
		set { PlayerPrefs.SetInt("TotalStartStrongerCount", value); }
	}
}
