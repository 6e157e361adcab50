/*
 * Keeps one scene instance that wraps Unity's Social API, with Google Play Games activated in
 * Start as the backend. It handles sign-in, posts three leaderboard scores, reports achievement
 * progress and opens the leaderboard UI. A PlayerPrefs flag records whether the player was signed
 * in: a successful sign-in sets it, each pause rewrites it from the live state, and Start uses it
 * to retry sign-in on launch. Every reporting method does nothing unless the local user is
 * authenticated. ShowLeaderboard is the only path that signs in first, then pushes ScoreManager's
 * best values before opening the UI.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;

public class SocialPlatformsManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; any later copy destroys its whole GameObject, so Instance keeps
	/// pointing at the first one.
	/// </summary>
	private static SocialPlatformsManager instance = null;
	public static SocialPlatformsManager Instance { get { return instance; } }

	[HideInInspector]
	private string leaderboardKill;
	/// <summary>
	/// The three leaderboard ids are assigned only in Start, so they are null for any report made
	/// before Start has run.
	/// </summary>
	private string leaderboardHighScore;
	private string leaderboardSurvivalTime;

	/// <summary>
	/// Live state from Social.localUser, unlike isLogedin, which is the value persisted across
	/// launches.
	/// </summary>
	private bool IsAuthenticated { get { return Social.localUser.authenticated; } }

	/// <summary>
	/// Stored as 1 or 0 and false on first run. Authenticate only ever sets it, so a sign-out is
	/// recorded only by the pause handler.
	/// </summary>
	public bool isLogedin
	{
		get
		{
			return PlayerPrefs.GetInt("SocialPlatformLoggedIn", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("SocialPlatformLoggedIn", value ? 1 : 0);
		}
	}
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	//-----------------------------------------------------------

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			// Saving on pause captures a sign-out made during play, so the next Start will not
			// retry sign-in.
			isLogedin = IsAuthenticated;
		}
	}

	void Start()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		// InitializeInstance must come before Activate, which routes later Social calls to Play
		// Games.
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		leaderboardKill = "YOUR_KILL_LEADERBOARD_ID";
		leaderboardHighScore = "YOUR_HIGH_SCORE_LEADERBOARD_ID";
		leaderboardSurvivalTime = "YOUR_SURVIVAL_TIME_LEADERBOARD_ID";

		// Sign-in is retried only for players who were signed in last time.
		if (isLogedin)
		{
			Authenticate();
		}
	}
	//-----------------------------------------------------------

	public void Authenticate(Action<bool> callback = null)
	{
		// When already authenticated nothing runs and the callback is never invoked.
		if (!IsAuthenticated)
		{
			Social.localUser.Authenticate((bool success) =>
			{
				if (success)
				{
					isLogedin = true;
				}
				if (callback != null)
					callback(success);
			});
		}
	}
	//-----------------------------------------------------------

	public void SendKill(int kills, Action<bool> callback = null)
	{
		if (IsAuthenticated)
		{
			// The callback receives the report's success flag; when not authenticated it is not
			// called at all.
			Social.ReportScore(kills, leaderboardKill, (bool sended) =>
			{
				if (callback != null)
					callback(sended);
			});
		}
	}
	//-----------------------------------------------------------

	public void SendSurvivalTime(int surviveTime, Action<bool> callback = null)
	{
		if (IsAuthenticated)
		{
			Social.ReportScore(surviveTime, leaderboardSurvivalTime, (bool sended) =>
			{
				if (callback != null)
					callback(sended);
			});
		}
	}
	//-----------------------------------------------------------

	public void SendHighScore(int highScore, Action<bool> callback = null)
	{
		if (IsAuthenticated)
		{
			Social.ReportScore(highScore, leaderboardHighScore, (bool sended) =>
			{
				if (callback != null)
					callback(sended);
			});
		}
	}
	//-----------------------------------------------------------

	public void ShowLeaderboard()
	{
		if (IsAuthenticated)
		{
			SendDatasToStore();
			Social.ShowLeaderboardUI();
		}
		else
		{
			// If sign-in fails, nothing is sent and no UI opens.
			Authenticate((bool authResult) =>
			{
				if (authResult)
				{
					SendDatasToStore();
					Social.ShowLeaderboardUI();
				}
			});
		}
	}

	public void ReportProgress(string achievemetId, float progress)
	{
		if (IsAuthenticated)
		{
			Social.ReportProgress(achievemetId, progress, (bool sended) =>
			 {
				 if (sended)
					 Debug.Log("achivement progress : SUCCESS");
				 else
					 Debug.Log("achivement progress : FAIL");
			 });
		}
	}

	public void SendDatasToStore()
	{
		SendHighScore(ScoreManager.BestScore);
		SendKill(ScoreManager.BestKill);
		// The cast drops the fraction, so 12.9 seconds is reported as 12.
		SendSurvivalTime((int)ScoreManager.BestSurviveTime);
	}

	private void ReportListedAchievements(Dictionary<string, int> dict, int count)
	{
		// Reports full progress for each entry whose value is at most count; with count 5, entries
		// of 3 and 5 are reported and 8 is not.
		foreach (var x in dict)
			if(x.Value <= count)
				ReportProgress(x.Key, 100);
	}
}
