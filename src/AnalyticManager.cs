/*
 * Forwards game analytics to GameAnalytics, Firebase Analytics and Facebook App Events through
 * static methods. Most logging methods build the same named parameters twice, once as a dictionary
 * for Facebook and once as a Firebase Parameter array, and send them to both services under one
 * event name. Kills, score, survive time and ad view counts are reduced to coarse buckets using
 * ascending threshold tables. The buckets are stored as GameAnalytics custom dimensions, Firebase
 * user properties, or both. Purchases go to a GameAnalytics business event and a Facebook purchase
 * log. The only shared state is the public threshold tables, which the bucketing methods read on
 * every call.
 */
using Facebook.Unity;
using GameAnalyticsSDK;
using Firebase.Analytics;
using System.Collections.Generic;
using System.Linq;

public static class AnalyticManager
{
	#region Screens
	/// <summary>
	/// Public identifiers for main menu buttons; no method in this class reads them.
	/// </summary>
	public static readonly string MainMenuPlay = "UI_Button_MainMenu_Play";
	public static readonly string MainMenuStartStronger = "UI_Button_MainMenu_StartStronger";
	public static readonly string MainMenuShareGame = "UI_Button_MainMenu_ShareGameLink";
	public static readonly string MainMenuSkins = "UI_Button_MainMenu_Skins";
	public static readonly string MainMenuLeaderboard = "UI_Button_MainMenu_Leaderboard";
	public static readonly string MainMenuControl = "UI_Button_MainMenu_Control";
	public static readonly string MainMenuTutorial = "UI_Button_MainMenu_Tutorial";
	public static readonly string MainMenuFacebook = "UI_Button_MainMenu_Facebook";
	public static readonly string MainMenuTwitter = "UI_Button_MainMenu_Twitter";
	public static readonly string MainMenuYoutube = "UI_Button_MainMenu_Youtube";
	public static readonly string MainMenuInstagram = "UI_Button_MainMenu_Instagram";
	public static readonly string MainMenuNoAds = "UI_Button_MainMenu_NoAds";
	public static readonly string MainMenuRestoreIAP = "UI_Button_MainMenu_RestoreIAP";

	/// <summary>
	/// Identifiers for the skin screen's social buttons, likewise not read in this class.
	/// </summary>
	public static readonly string SkinsFacebook = "UI_Button_SkinScreen_Facebook";
	public static readonly string SkinsTwitter = "UI_Button_SkinScreen_Twitter";
	public static readonly string SkinsYoutube = "UI_Button_SkinScreen_Youtube";
	public static readonly string SkinsInstagram = "UI_Button_SkinScreen_Instagram";
	#endregion

	#region DimensionValues
	/// <summary>
	/// Maps each bucket label to its lower bound, and SetGameAnalyticCustomDimension01 finds
	/// buckets by position, so values must ascend in enumeration order. The last value, 50, only
	/// serves as the exclusive upper bound of Kills_40, because any count over 40 gets Kills_Inf
	/// directly.
	/// </summary>
	public static Dictionary<string, int> KillDimension = new Dictionary<string, int>
	{
		{"Kills_0", 0},
		{"Kills_1", 1},
		{"Kills_2", 2},
		{"Kills_3", 3},
		{"Kills_4", 4},
		{"Kills_5", 5},
		{"Kills_6", 6},
		{"Kills_7", 7},
		{"Kills_8", 8},
		{"Kills_9", 9},
		{"Kills_10", 10},
		{"Kills_12", 12},
		{"Kills_14", 14},
		{"Kills_16", 16},
		{"Kills_18", 18},
		{"Kills_20", 20},
		{"Kills_25", 25},
		{"Kills_30", 30},
		{"Kills_40", 40},
		{"Kills_Inf", 50},
	};

	/// <summary>
	/// Same layout, read by SetGameAnalyticCustomDimension03; a time under 5 still gets Time_5.
	/// </summary>
	public static Dictionary<string, int> TimeDimension = new Dictionary<string, int>
	{
		{"Time_5", 5},
		{"Time_10", 10},
		{"Time_15", 15},
		{"Time_20", 20},
		{"Time_25", 25},
		{"Time_30", 30},
		{"Time_35", 35},
		{"Time_40", 40},
		{"Time_45", 45},
		{"Time_50", 50},
		{"Time_60", 60},
		{"Time_70", 70},
		{"Time_80", 80},
		{"Time_90", 90},
		{"Time_100", 100},
		{"Time_120", 120},
		{"Time_140", 140},
		{"Time_160", 160},
		{"Time_180", 180},
		{"Time_Inf", 200},
	};

	/// <summary>
	/// Same layout, read by SetGameAnalyticCustomDimension02.
	/// </summary>
	public static Dictionary<string, int> ScoreDimention = new Dictionary<string, int>
	{
		{"Score_0", 0},
		{"Score_5", 5},
		{"Score_10", 10},
		{"Score_15", 15},
		{"Score_25", 25},
		{"Score_50", 50},
		{"Score_75", 75},
		{"Score_100", 100},
		{"Score_150", 150},
		{"Score_200", 200},
		{"Score_250", 250},
		{"Score_300", 300},
		{"Score_400", 400},
		{"Score_500", 500},
		{"Score_1000", 1000},
		{"Score_1500", 1500},
		{"Score_2500", 2500},
		{"Score_5000", 5000},
		{"Score_10000", 10000},
		{"Score_Inf", 20000},
	};

	#endregion

	#region Firebase Analytic Lists

	/// <summary>
	/// Ascending thresholds for rewarded ad counts; the chosen threshold itself, as a string,
	/// becomes the user property value.
	/// </summary>
	public static List<int> RewardedList = new List<int>()
	{
		0, 1, 2, 3, 4, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 75, 100, 150, 250
	};

	/// <summary>
	/// Same thresholds, read by SetInterstitialFirebaseAnalyticUserProperty.
	/// </summary>
	public static List<int> InterstitialList = new List<int>()
	{
		0, 1, 2, 3, 4, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 75, 100, 150, 250
	};

	#endregion


	public static void Initialize()
	{
		// Only GameAnalytics is initialized here; Firebase and Facebook receive no setup in this
		// class.
		GameAnalytics.Initialize();
	}

	//GA Designer Events
	public static void SendEvent(string eventName)
	{
		GameAnalytics.NewDesignEvent(eventName);
	}

	//GA Designer Events
	public static void SendEvent(string eventName ,float value)
	{
		// The value is attached to the design event alongside its name.
		GameAnalytics.NewDesignEvent(eventName,value);
	}

	public static void SendFirebaseEvent(string eventName)
	{
		FirebaseAnalytics.LogEvent(eventName);
	}

	public static void SendFacebookEvent(string eventName)
	{
		FB.LogAppEvent(eventName);
	}

	public static void SendAttributionEvent(string _attribution, string _utm_source , string _utm_medium, string _utm_campaing)
	{
		// Joins the four parts with colons into one design event id, so arguments a, b, c, d send
		// "a:b:c:d"; GameAnalytics reads colons as hierarchy separators.
		GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}:{3}", _attribution, _utm_source, _utm_medium, _utm_campaing));
	}

	// UI and Game Design Events
	public static void LogUI_ButtonEvent(string screenType, string buttonName, AnalyticExtra extra = null)
	{
		// Facebook parameters, built separately from the Firebase array below.
		Dictionary<string, object> logParams = new Dictionary<string, object>
		{
			{"ScreenType", screenType },
			{"ButtonName" , buttonName}
		};

		// The extra is written through the indexer, so an extra named ScreenType or ButtonName
		// replaces that entry in the Facebook parameters while Firebase receives both.
		if (extra != null)
			logParams[extra.name] = extra.value;

		FB.LogAppEvent("UI_Button", null, logParams);

		// Firebase gets a third parameter only when an extra is given.
		if (extra != null)
			FirebaseAnalytics.LogEvent("UI_Button", new Parameter[]
			{
				new Parameter("ScreenType", screenType),
				new Parameter("ButtonName" , buttonName),
				new Parameter(extra.name, extra.value)
			});
		else
			FirebaseAnalytics.LogEvent("UI_Button", new Parameter[]
			{
				new Parameter("ScreenType", screenType),
				new Parameter("ButtonName" , buttonName),
			});
	}

	/// <summary>
	/// Overload for buttons that report an ad status and count; both go to Facebook and Firebase
	/// under the same UI_Button event.
	/// </summary>
	public static void LogUI_ButtonEvent(string screenType, string buttonName, string adStatus, int adCount)
	{
		Dictionary<string, object> logParams = new Dictionary<string, object>
		{
			{"ScreenType", screenType },
			{"ButtonName" , buttonName},
			{"AdStatus" , adStatus },
			{"AdCount" , adCount }
		};

		FB.LogAppEvent("UI_Button", null, logParams);

		FirebaseAnalytics.LogEvent("UI_Button", new Parameter[]
		{
				new Parameter("ScreenType", screenType),
				new Parameter("ButtonName" , buttonName),
				new Parameter("AdStatus" , adStatus ),
				new Parameter("AdCount" , adCount )
		});
	}

	/// <summary>
	/// With no extra given, an empty string is still sent as the Extra parameter.
	/// </summary>
	public static void LogUI_PopupEvent(string screenType, string extra = "")
	{
		Dictionary<string, object> logParams = new Dictionary<string, object>
		{
			{"ScreenType", screenType },
			{"Extra" , extra },
		};

		FB.LogAppEvent("UI_Popup", null, logParams);

		FirebaseAnalytics.LogEvent("UI_Popup", new Parameter[]
		{
				new Parameter("ScreenType", screenType),
				new Parameter("Extra" , extra ),
		});
	}

	/// <summary>
	/// Shares the GD_Player event name with LogGD_PlayerEvent and adds SkinName.
	/// </summary>
	public static void LogGD_PlayerSkinEvent(string statusType, string stats, string skinName)
	{
		Dictionary<string, object> logParams = new Dictionary<string, object>
		{
			{"StatusType", statusType },
			{"Stats" , stats },
			{"SkinName" , skinName },
		};

		FB.LogAppEvent("GD_Player", null,logParams);

		FirebaseAnalytics.LogEvent("GD_Player", new Parameter[]
		{
				new Parameter("StatusType", statusType),
				new Parameter("Stats" , stats ),
				new Parameter("SkinName" , skinName )
		});
	}


	public static void LogGD_PlayerEvent(string statusType, string stats)
	{
		Dictionary<string, object> logParams = new Dictionary<string, object>
		{
			{"StatusType", statusType },
			{"Stats" , stats },
		};

		FB.LogAppEvent("GD_Player", null, logParams);

		FirebaseAnalytics.LogEvent("GD_Player", new Parameter[]
		{
				new Parameter("StatusType", statusType),
				new Parameter("Stats" , stats )
		});
	}

	public static void LogGD_PlayerEvent(string statusType, string stats, float value)
	{
		Dictionary<string, object> logParams = new Dictionary<string, object>
		{
			{"StatusType", statusType },
			{"Stats" , stats },
		};

		// The value goes to Facebook as the summed value and to Firebase as a Value parameter; the
		// other overloads pass null to Facebook.
		FB.LogAppEvent("GD_Player", value, logParams);

		FirebaseAnalytics.LogEvent("GD_Player", new Parameter[]
		{
				new Parameter("StatusType", statusType),
				new Parameter("Stats" , stats ),
				new Parameter("Value" , value )
		});
	}

	public static void SetGameAnalyticCustomDimension01(int kills)
	{
		// A count above the second-to-last threshold (40) takes the last label. Otherwise the loop
		// picks the label just before the first threshold that exceeds the count. For example, 11
		// first falls under 12 at index 11, giving Kills_10; 40 falls under 50, giving Kills_40;
		// 41 gives Kills_Inf. The table needs at least two entries.
		if (kills > KillDimension.Values.ElementAt(KillDimension.Count - 2))
		{
			GameAnalytics.SetCustomDimension01(KillDimension.Keys.ElementAt(KillDimension.Count - 1));
			FirebaseAnalytics.SetUserProperty("Kills", KillDimension.Keys.ElementAt(KillDimension.Count - 1));
		}
		else
		{
			// Starting at 1 lets i - 1 name the bucket, so any count under the second threshold,
			// including negatives, gets the first label.
			for (int i = 1; i < KillDimension.Count; i++)
			{
				if (kills < KillDimension.Values.ElementAt(i))
				{
					GameAnalytics.SetCustomDimension01(KillDimension.Keys.ElementAt(i - 1));
					FirebaseAnalytics.SetUserProperty("Kills", KillDimension.Keys.ElementAt(i - 1));
					break;
				}
			}
		}
	}

	public static void SetGameAnalyticCustomDimension02(int score)
	{
		// Same rule on the score table: 120 first falls under 150 and gets Score_100, while
		// anything above 10000 gets Score_Inf.
		if (score > ScoreDimention.Values.ElementAt(ScoreDimention.Count - 2))
		{
			GameAnalytics.SetCustomDimension02(ScoreDimention.Keys.ElementAt(ScoreDimention.Count - 1));
			FirebaseAnalytics.SetUserProperty("Score", ScoreDimention.Keys.ElementAt(ScoreDimention.Count - 1));
		}
		else
		{
			for (int i = 1; i < ScoreDimention.Count; i++)
			{
				if (score < ScoreDimention.Values.ElementAt(i))
				{
					GameAnalytics.SetCustomDimension02(ScoreDimention.Keys.ElementAt(i - 1));
					FirebaseAnalytics.SetUserProperty("Score", ScoreDimention.Keys.ElementAt(i - 1));
					break;
				}
			}
		}
	}

	public static void SetGameAnalyticCustomDimension03(int time)
	{
		// Same rule on the time table: 3 first falls under 10 and gets Time_5, and 181 gets
		// Time_Inf.
		if (time > TimeDimension.Values.ElementAt(TimeDimension.Count - 2))
		{
			GameAnalytics.SetCustomDimension03(TimeDimension.Keys.ElementAt(TimeDimension.Count - 1));
			FirebaseAnalytics.SetUserProperty("Time", TimeDimension.Keys.ElementAt(TimeDimension.Count - 1));
		}
		else
		{
			for (int i = 1; i < TimeDimension.Count; i++)
			{
				if (time < TimeDimension.Values.ElementAt(i))
				{
					GameAnalytics.SetCustomDimension03(TimeDimension.Keys.ElementAt(i - 1));
					FirebaseAnalytics.SetUserProperty("Time", TimeDimension.Keys.ElementAt(i - 1));
					break;
				}
			}
		}
	}

	public static void SetFirebaseUserProperty(string name, string property)
	{
		FirebaseAnalytics.SetUserProperty(name,property);
	}
	public static void SetRewardedFirebaseAnalyticUserProperty(int rewardedCount)
	{
		// Counts above 150 store "250". Otherwise the stored value is the largest threshold not
		// above the count, so 7 stores "5" and 150 stores "150".
		if (rewardedCount > RewardedList[RewardedList.Count - 2])
		{
			FirebaseAnalytics.SetUserProperty("Rewarded", RewardedList[RewardedList.Count - 1].ToString() );
		}
		else
		{
			for (int i = 1; i < RewardedList.Count; i++)
			{
				if (rewardedCount < RewardedList[i])
				{
					FirebaseAnalytics.SetUserProperty("Rewarded", RewardedList[i - 1].ToString() );
					break;
				}
			}
		}
	}
	public static void SetInterstitialFirebaseAnalyticUserProperty(int interstitialCount)
	{
		// Same rule under the Interstitial property: 0 stores "0" and 260 stores "250".
		if (interstitialCount > InterstitialList[InterstitialList.Count - 2])
		{
			FirebaseAnalytics.SetUserProperty("Interstitial", InterstitialList[InterstitialList.Count - 1].ToString());
		}
		else
		{
			for (int i = 1; i < InterstitialList.Count; i++)
			{
				if (interstitialCount < InterstitialList[i])
				{
					FirebaseAnalytics.SetUserProperty("Interstitial", InterstitialList[i - 1].ToString() );
					break;
				}
			}
		}
	}

	public static void SendPurchaseEvent(string currency, float amount , string itemType , string itemId, string cartType)
	{
		// GameAnalytics takes the amount in minor units, so the float is scaled by 100 and cast,
		// which truncates; 1.5 becomes 150.
		GameAnalytics.NewBusinessEvent(currency, (int)(amount*100), itemType ,itemId, cartType);

		Dictionary<string, object> logParams = new Dictionary<string, object>
		{
			{"ItemType", itemType },
			{"ItemId" , itemId }
		};

		// Facebook gets the unscaled amount and currency plus item type and id; cartType goes only
		// to GameAnalytics.
		FB.LogPurchase(amount, currency, logParams);
	} 
}
