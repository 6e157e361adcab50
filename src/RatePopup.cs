/*
 * Decides when to ask the player for a store rating and keeps the answer in PlayerPrefs.
 * CanShowRate checks the ignore count, the stored status, the game length, and the sessions since
 * the last answer against the RatePopupValues thresholds. The first ask uses Rate and later
 * reminders use LaterRate. Rate marks the status Showed and opens the store page. No counts an
 * ignore, sets Remind, and stamps the current session count and day.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RatePopup : MonoBehaviour
{
	private string title = "ENJOY PLAYING?";
	private string message = "Your support with ratings and reviews can help us grow the game.";
	private string rate = "RATE NOW";
	private string later = "Later";
	private string no = "No, thanks";

	public RatePopupValues Values;
	public Animator Animator;

	public GameObject panel;

	public TextMeshProUGUI titleText;
	public TextMeshProUGUI rateText;

	public Button rateButton;
	public Button noButton;

	public enum RatePopupStatus
	{
		None,
		Showed,
		Remind,
		Ignore
	}

	public int RateSessionCount
	{
		get { return PlayerPrefs.GetInt("RateSessionCount", 0); }
		set
		{
			PlayerPrefs.SetInt("RateSessionCount", value);
		}
	}

	public int RateIgnoreCount
	{
		get { return PlayerPrefs.GetInt("RateIgnoreCount", 0); }
		set
		{
			PlayerPrefs.SetInt("RateIgnoreCount", value);
		}
	}
	public RatePopupStatus RateStatus
	{
		get
		{
			// The status is stored by enum name, and Enum.Parse throws if the stored string is not
			// one of those names.
			return (RatePopupStatus)Enum.Parse(typeof(RatePopupStatus), PlayerPrefs.GetString("RateStatus", "None"));
		}
		private set
		{
			PlayerPrefs.SetString("RateStatus", value.ToString());
		}
	}

	public string RemindDate
	{
		// With nothing stored, the default is today's day string, which the reminder check treats
		// as already reminded today.
		get { return PlayerPrefs.GetString("RemindDate", DateTime.Now.ToString("M/d/yyyy")); }
		set
		{
			PlayerPrefs.SetString("RemindDate", value);
		}
	}

	private void Awake()
	{
		titleText.text = title;
		rateText.text = rate;

		rateButton.onClick.AddListener(() =>
		{
			RateStatus = RatePopupStatus.Showed;
			AnalyticManager.SendEvent("UI_Button_RateAppPopup_Yes");
			AnalyticManager.LogUI_ButtonEvent("RateAppPopup", "Yes");
			AnalyticManager.SetFirebaseUserProperty("Rate", "Yes");
			Utils_OnSessionCountChanged();
			OpenRatePage();
			HidePopup();
		});

		noButton.onClick.AddListener(() =>
		{
			RateIgnoreCount++;
			RateStatus = RatePopupStatus.Remind;
			RateSessionCount = Utils.instance.SessionCount;
			AnalyticManager.SendEvent("UI_Button_RateAppPopup_No");
			AnalyticManager.LogUI_ButtonEvent("RateAppPopup", "No");
			AnalyticManager.SetFirebaseUserProperty("Rate", "No");
			RemindDate = DateTime.Now.ToString("M/d/yyyy");
			Utils_OnSessionCountChanged();
			HidePopup();
		});
	}
    
	void OnEnable()
	{
		Utils.OnSessionCountChanged += Utils_OnSessionCountChanged;
	}

	void OnDisable()
	{
		Utils.OnSessionCountChanged -= Utils_OnSessionCountChanged;
	}

	void Utils_OnSessionCountChanged()
	{}

	public void ShowPopup()
	{ 
		panel.SetActive(true);
		Animator.Play("Show", -1, 0f);
	}

	public void HidePopup()
	{
		panel.SetActive(false);
	}

	public bool CanShowRate(float gameLength)
	{
		// Two No answers stop the prompt, since RateIgnoreCount only ever grows here.
		if (RateIgnoreCount < 2)
		{
			if (RateStatus == RatePopupStatus.None &&
				gameLength > Values.Rate.MinGameTime &&
				Utils.instance.SessionCount - RateSessionCount >= Values.Rate.AfterSession)
			{
				return true;
			}
			else if (RateStatus == RatePopupStatus.Remind &&
				gameLength > Values.LaterRate.MinGameTime &&
				Utils.instance.SessionCount - RateSessionCount >= Values.LaterRate.AfterSession)
			{
				// The days are compared as M/d/yyyy strings, so a reminder also waits for a
				// different calendar day, on top of the session and game-time thresholds.
				if (!RemindDate.Equals(DateTime.Now.ToString("M/d/yyyy")))
					return true;
			}
		}

		return false;
	}

	public void OpenRatePage()
	{
		RateStatus = RatePopupStatus.Showed;
		Application.OpenURL(Utils.StorePageURLRate);
	}
}
