/*
 * Runs the popup for a skin unlocked by watching rewarded ads. ShowScreen stores the skin's index,
 * which keys the PlayerPrefs counter and countdown, before activating the object. OnEnable then
 * reads that skin's entries and picks one of three states: countdown running, watch button, or no
 * video. A finished ad raises the watch counter, starts the wait countdown if none is stored, and
 * opens the skin once the counter reaches its limit. Update ticks the countdown and clears it when
 * it expires.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RewardedSkinPopup : MonoBehaviour
{
	public Animator Animator;
	public Image SkinImage;

	public TextMeshProUGUI SkinNameText;
	public TextMeshProUGUI ConditionRemainingText;
	public GameObject NoVideoMessage;
	public GameObject CountDownMessage;
	public TextMeshProUGUI CountDownMessageText;

	public Button WatchAdButton;
	public Button CloseButton;

	private bool m_IsCountDownActive;
	private bool m_CanShowRewardedAd;
	private int m_SkinIndex;
	private int m_SkinLimit;
	private double m_TimeLimit;
	private string m_SkinName;
	private DateTime m_CountdownStartDate;
	[SerializeField]
	private CanvasGroup m_CanvasGroup;

	/// <summary>
	/// Holds the countdown start per skin as a UTC round-trip string, or "None" when no wait is
	/// running.
	/// </summary>
	public string RewardedSkinCountdown
	{
		get { return PlayerPrefs.GetString("RewardedSkinCountdown" + m_SkinIndex, "None"); }
		set
		{
			PlayerPrefs.SetString("RewardedSkinCountdown" + m_SkinIndex, value);
		}
	}

	/// <summary>
	/// Counts the ads watched for this skin. The count persists across sessions and is compared
	/// with the skin's Limit.
	/// </summary>
	public int RewardedSkinCounter
	{
		get { return PlayerPrefs.GetInt("RewardedSkinCounter" + m_SkinIndex, 0); }
		set
		{
			PlayerPrefs.SetInt("RewardedSkinCounter" + m_SkinIndex, value);
		}
	}

	private void Awake()
	{
		CloseButton.onClick.AddListener(() =>
		{
			HidePopup();
		});

		WatchAdButton.onClick.AddListener(() =>
		{
			AnalyticManager.SendEvent(string.Format("UI_Button_SkinPopup_Watch"));
			AnalyticManager.LogUI_ButtonEvent("SkinPopup", "Watch");
			AnalyticManager.SendEvent(string.Format("UI_Button_SkinPopup{0}_Watch", m_SkinName));
			AnalyticManager.LogUI_ButtonEvent("SkinPopup", string.Format("{0}Watch", m_SkinName));
			// Logged before the ad plays, so this is the count before the current view.
			AnalyticManager.SendEvent(string.Format("UI_Button_SkinPopup{0}_Watch{1}", m_SkinName, RewardedSkinCounter));
			AnalyticManager.LogUI_ButtonEvent("SkinPopup", string.Format("{0}Watch{1}", m_SkinName, RewardedSkinCounter));
			// If no ad is loaded, the popup just closes. Otherwise input on the canvas group is
			// blocked for 2 seconds, and the result arrives later through OnRewardedAdResult.
			if (AdManager.Instance.IsRewardedAdLoaded())
			{
				DataManager.RewardedAdCount++;
				AnalyticManager.SetRewardedFirebaseAnalyticUserProperty(DataManager.RewardedAdCount);
				UIScreenController.Instance.DisableUIInteraction(2f, m_CanvasGroup);
				AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.OpenSkin);
			}
			else
			{
				HidePopup();
			}
		});
	}

	private void OnEnable()
	{
		AdManager.OnRewardedAdResult += AdManager_OnRewardedAdWatched;
		// Checked once per enable; a stored countdown takes priority over a loaded ad in the
		// branches below.
		m_CanShowRewardedAd = CanShowRewardedAd();
		if (!RewardedSkinCountdown.Equals("None"))
		{
			// Stored in the invariant round-trip form.
			m_CountdownStartDate = Utilities.ParseDate(RewardedSkinCountdown);
			CountDownMessage.SetActive(true);
			NoVideoMessage.SetActive(false);
			WatchAdButton.gameObject.SetActive(false);
			m_IsCountDownActive = true;
			AnalyticManager.SendEvent(string.Format("UI_Popup_Skin{0}_Counter", m_SkinName));
			AnalyticManager.LogUI_PopupEvent("Skin", string.Format("{0}Counter", m_SkinName));
		}
		else if (m_CanShowRewardedAd)
		{
			CountDownMessage.SetActive(false);
			NoVideoMessage.SetActive(false);
			WatchAdButton.gameObject.SetActive(true);
			m_IsCountDownActive = false;
			AnalyticManager.SendEvent(string.Format("UI_Popup_Skin{0}_WatchNow", m_SkinName));
			AnalyticManager.LogUI_PopupEvent("Skin", string.Format("{0}WatchNow", m_SkinName));
		}
		else
		{
			NoVideoMessage.SetActive(true);
			CountDownMessage.SetActive(false);
			WatchAdButton.gameObject.SetActive(false);
			m_IsCountDownActive = false;
			AnalyticManager.SendEvent(string.Format("UI_Popup_Skin{0}_NoAds", m_SkinName));
			AnalyticManager.LogUI_PopupEvent("Skin", string.Format("{0}NoAds", m_SkinName));
		}
	}

	private void OnDisable()
	{
		AdManager.OnRewardedAdResult -= AdManager_OnRewardedAdWatched;
		NoVideoMessage.SetActive(false);
		CountDownMessage.SetActive(false);
		WatchAdButton.gameObject.SetActive(false);
		m_IsCountDownActive = false;
	}

	public void ShowScreen(SkinItem skinItem)
	{
		SkinImage.sprite = skinItem.SkinSettings.GetSkinData().SkinSprite;
		SkinNameText.text = skinItem.SkinSettings.GetSkinData().SkinName;
	   
		m_SkinIndex = skinItem.skinIndex;
		m_SkinLimit = skinItem.SkinSettings.Limit;
		m_TimeLimit = skinItem.SkinSettings.WatchAgainHourLimit;
		m_SkinName = skinItem.SkinSettings.name;

		ConditionRemainingText.text = string.Format("Watch videos to get THIS SKIN! ({0}/{1})", RewardedSkinCounter, m_SkinLimit);

		gameObject.SetActive(true);
		Animator.Play("Show", -1, 0);
	}

	private void Update()
	{
		if (m_IsCountDownActive)
		{
			// The wait ends once the start plus m_TimeLimit hours has passed. With a 24-hour limit
			// and a start 23.5 hours ago, it shows 00:30:00.
			if (DateTime.Compare(Utilities.ParseDate(RewardedSkinCountdown).AddHours(m_TimeLimit), DateTime.UtcNow) > 0)
			{
				// Remaining time is shown in whole hours, so 25h 10m shows as 25:10:00.
				TimeSpan left = m_CountdownStartDate.AddHours(m_TimeLimit) - DateTime.UtcNow;
				CountDownMessageText.text = string.Format("{0:00}:{1:mm\\:ss}", (int)left.TotalHours, left);
			}
			else
			{
				// On expiry the stored countdown is cleared, but the watch button stays hidden and
				// the no-video message shows until OnEnable checks again.
				m_IsCountDownActive = false;
				RewardedSkinCountdown = "None";
				NoVideoMessage.SetActive(true);
				CountDownMessage.SetActive(false);
				WatchAdButton.gameObject.SetActive(false);
			}
		}
	}

	private void AdManager_OnRewardedAdWatched(AdManager.RewardedAdFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
	{
		// Only ads started from the OpenSkin source are handled here. Any result other than
		// CLOSE_FINISHED closes the popup with no reward.
		if (from == AdManager.RewardedAdFrom.OpenSkin)
		{
			if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
			{
				AnalyticManager.SendEvent("AD_Skin");
				AnalyticManager.LogUI_PopupEvent("AD_Skin", string.Empty);
				AdSucceed();
			}
			else
			{
				HidePopup();
			}
		}
	}

	private bool CanShowRewardedAd()
	{
		if (AdManager.Instance.IsRewardedAdLoaded() == true)
		{
			if (RewardedSkinCountdown.Equals("None"))
			{
				return true;
			}
		}
		return false;
	}

	private void AddCountdown4RewardedSkin()
	{
		// Only the first watch in a wait period stamps the start time; later watches just raise
		// the counter.
		if (RewardedSkinCountdown.Equals("None"))
		{
			RewardedSkinCountdown = DateTime.UtcNow.ToString("o");
		}
		RewardedSkinCounter++;
	}

	private void HidePopup()
	{
		gameObject.SetActive(false);
	}

	private void AdSucceed()
	{
		AddCountdown4RewardedSkin();
		ConditionRemainingText.text = string.Format("Watch videos to get THIS SKIN! ({0}/{1})", RewardedSkinCounter, m_SkinLimit);
		// Example: with a Limit of 3, the third finished ad makes the counter 3 and opens the
		// skin.
		if (RewardedSkinCounter >= m_SkinLimit)
		{
			SkinCollection.Instance.skinItems[m_SkinIndex].OpenItem();
		}
		// Any pending entry in the collection's index list closes this popup and opens the
		// congrats screen.
		if (SkinCollection.Instance.IndexList.Count > 0)
		{
			gameObject.SetActive(false);
			UIScreenController.Instance.OpenCongratsScreen();
		}
		// A countdown is always stored by this point, so this switches the popup to its countdown
		// view.
		if (!RewardedSkinCountdown.Equals("None"))
		{
			m_CountdownStartDate = Utilities.ParseDate(RewardedSkinCountdown);
			CountDownMessage.SetActive(true);
			NoVideoMessage.SetActive(false);
			WatchAdButton.gameObject.SetActive(false);
			m_IsCountDownActive = true;
		}
	}
}
