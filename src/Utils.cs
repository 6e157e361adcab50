/*
 * Singleton component that sets the frame rate, counts app sessions in PlayerPrefs and drives a
 * single rotating button that opens one of four social pages. Start fills the static URL fields,
 * wires the four buttons and shows only the one named by the saved CurrentPlatformButtonName. A
 * press logs analytics for the current screen and runs OpenSocialPageRoutine. The routine tries
 * the app URL first and falls back to the web URL if the game did not pause. On a first visit it
 * unlocks the matching SkinItem with a congrats screen, and NextPlatformButton then chooses the
 * next button and updates the analytics user property. OnApplicationPause serves both the session
 * counter and the routine's leftApp check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Utils : MonoBehaviour
{
	public delegate void SessionEvent();
	/// <summary>
	/// Raised every time SessionCount is set, that is once in Start and after each resume that
	/// follows a pause of at least 60 seconds.
	/// </summary>
	public static event SessionEvent OnSessionCountChanged;

	/// <summary>
	/// Saved name of the SkinPlatform whose button is shown; it is empty on first run, which Start
	/// treats like Youtube.
	/// </summary>
	public string CurrentPlatformButtonName
	{
		get
		{
			return PlayerPrefs.GetString("CurrentPlatformButtonName", string.Empty);
		}
		set
		{
			PlayerPrefs.SetString("CurrentPlatformButtonName", value);
		}
	}

	/// <summary>
	/// True only when all four SkinItems report Opened. This decides whether the button cycles in a
	/// fixed order or is steered to a page not yet opened.
	/// </summary>
	public bool AllPlatformOpened
	{
		get
		{
			return youtubeItem.Opened && instagramItem.Opened && facebookItem.Opened && twitterItem.Opened;
		}
	}

    /// <summary>
    /// These static getters return null until Start has assigned the fields.
    /// </summary>
    public static string StorePageURL
    {
        get
        {
            return storePageURL;
        }
    }

    public static string StorePageURLRate
    {
        get
        {
            return storePageURLRate;
        }
    }

    public static string FacebookPageURL
	{
		get
		{
			return facebookPageURL;
		}
	}

	public static string FacebookAppURL
	{
		get
		{
			return facebookAppURL;
		}
	}

	public static string TwitterPageURL
	{
		get
		{
			return twitterPageURL;
		}
	}

	public static string TwitterAppURL
	{
		get
		{
			return twitterAppURL;
		}
	}
	public static string YoutubePageURL
	{
		get
		{
			return youtubePageURL;
		}
	}

	public static string YoutubeAppURL
	{
		get
		{
			return youtubeAppURL;
		}
	}

	public static string InstagramPageURL
	{
		get
		{
			return instagramPageURL;
		}
	}

	public static string InstagramAppURL
	{
		get
		{
			return instagramAppURL;
		}
	}

	public string AppleAppID
	{
		get
		{
			return appleAppID;
		}
	}
	/// <summary>
	/// Set by the first Awake; any later copy destroys its GameObject.
	/// </summary>
	public static Utils instance;

    private static string storePageURL;
    private static string storePageURLRate;
    private static string facebookPageURL;
	private static string facebookAppURL;
	private static string twitterPageURL;
	private static string twitterAppURL;
	private static string youtubePageURL;
	private static string youtubeAppURL;
	private static string instagramPageURL;
	private static string instagramAppURL;
	private string socialProperty;
	private readonly string appleAppID = "YOUR_APPLE_APP_ID";

	/// <summary>
	/// Time of the last pause, compared on resume to decide whether a new session began.
	/// </summary>
	private DateTime pauseTime;
	/// <summary>
	/// leftApp is set by a pause and tells the routine that the app URL took the player away.
	/// pageOpening blocks a second open while the routine runs. started keeps resumes before Start
	/// from being counted.
	/// </summary>
	private bool leftApp,pageOpening,started;
	public SkinItem facebookItem, twitterItem,youtubeItem,instagramItem;
	public Button twitterButton,facebookButton,youtubeButton,instagramButton;
	/// <summary>
	/// The single button left active; all others are hidden each time it changes.
	/// </summary>
	private GameObject currentPlatformButton;
	public GameObject gameAnalyticObject, iapObjectContainer;

	//-----------------------------------------------------------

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
		// Runs even in a duplicate that is being destroyed.
		Application.targetFrameRate = 60;
	}

	void Start()
	{
		facebookPageURL = "https://www.facebook.com/examplestudio/";
		twitterPageURL = "https://twitter.com/intent/follow?screen_name=examplestudioio";
		youtubePageURL = "https://www.youtube.com/examplestudio";
		instagramPageURL = "https://www.instagram.com/example.studio";

        storePageURL = "http://play.google.com/store/apps/details?id=" + Application.identifier;
        // The market: scheme opens the store app on Android, while the http form opens in a
        // browser.
        storePageURLRate = "market://details?id=" + Application.identifier;
        facebookAppURL = "fb://page/000000000000000";
		twitterAppURL = "twitter://intent/follow?screen_name=examplestudioio";
		youtubeAppURL = "https://youtube.com/examplestudio";
		instagramAppURL = "instagram://user?username=example.studio";

		started = true;
		// The launch itself counts as a session, and the setter raises OnSessionCountChanged.
		SessionCount++;
		facebookButton.onClick.AddListener(() => { OpenFacebookPage(); });
		twitterButton.onClick.AddListener(() => { OpenTwitterPage(); });
		youtubeButton.onClick.AddListener(() => { OpenYoutubePage(); });
		instagramButton.onClick.AddListener(() => { OpenInstagramPage(); });
		
		twitterButton.gameObject.SetActive(false);
		facebookButton.gameObject.SetActive(false);
		youtubeButton.gameObject.SetActive(false);
		instagramButton.gameObject.SetActive(false);
		// An empty name maps to Youtube, and any other name not matched below falls through to the
		// Twitter button.
		if (CurrentPlatformButtonName.Equals(SkinPlatform.Youtube.ToString()) || string.IsNullOrEmpty(CurrentPlatformButtonName))
		{
			currentPlatformButton = youtubeButton.gameObject;
		}
		else if (CurrentPlatformButtonName.Equals(SkinPlatform.Instagram.ToString()))
		{
			currentPlatformButton = instagramButton.gameObject;
		}
		else if (CurrentPlatformButtonName.Equals(SkinPlatform.Facebook.ToString()))
		{
			currentPlatformButton = facebookButton.gameObject;
		}
		else
		{
			currentPlatformButton = twitterButton.gameObject;
		}
		// Only this button stays active after the four were hidden above.
		currentPlatformButton.gameObject.SetActive(true);
	}

	public int SessionCount
	{
		get
		{
			return PlayerPrefs.GetInt("AppSessionCount", 0);
		}
		// Private so that only launch and long-pause resumes change the count.
		private set
		{
			PlayerPrefs.SetInt("AppSessionCount", value);
			if (OnSessionCountChanged != null)
				OnSessionCountChanged();
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			// leftApp set here is the signal OpenSocialPageRoutine reads after opening the app
			// URL.
			pauseTime = DateTime.Now;
			leftApp = true;
		}
		else if (started)
		{
			// A resume after 45 seconds leaves the count unchanged, and one after 90 seconds adds
			// one.
			if ((DateTime.Now - pauseTime).TotalSeconds >= 60)
				SessionCount++;
		}
	}

	public void OpenFacebookPage()
	{
		if (!pageOpening)
		{
			// Events are sent only from the Menu and Skin screens; from any other screen the page
			// opens without analytics.
			if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Menu)
			{
				AnalyticManager.SendEvent(AnalyticManager.MainMenuFacebook);
				AnalyticManager.LogUI_ButtonEvent("MainMenu", "Facebook");
			}
			else if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Skin)
			{
				AnalyticManager.SendEvent(AnalyticManager.SkinsFacebook);
				AnalyticManager.LogUI_ButtonEvent("SkinScreen", "Facebook");
			}
			// pageOpening, set inside the routine, makes repeated presses no-ops until it
			// finishes.
			StartCoroutine(OpenSocialPageRoutine(facebookAppURL, facebookPageURL, facebookItem));
		}
	}

	public void OpenTwitterPage()
	{
		if (!pageOpening)
		{
			if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Menu)
			{
				AnalyticManager.SendEvent(AnalyticManager.MainMenuTwitter);
				AnalyticManager.LogUI_ButtonEvent("MainMenu", "Twitter");
			}
			else if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Skin)
			{
				AnalyticManager.SendEvent(AnalyticManager.SkinsTwitter);
				AnalyticManager.LogUI_ButtonEvent("SkinScreen", "Twitter");
			}
			StartCoroutine(OpenSocialPageRoutine(twitterAppURL, twitterPageURL, twitterItem));
		}
	}
	
	public void OpenYoutubePage()
	{
		if (!pageOpening)
		{
			if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Menu)
			{
				AnalyticManager.SendEvent(AnalyticManager.MainMenuYoutube);
				AnalyticManager.LogUI_ButtonEvent("MainMenu", "Youtube");
			}
			else if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Skin)
			{
				AnalyticManager.SendEvent(AnalyticManager.SkinsYoutube);
				AnalyticManager.LogUI_ButtonEvent("SkinScreen", "Youtube");
			}
			StartCoroutine(OpenSocialPageRoutine(youtubeAppURL, youtubePageURL, youtubeItem));
		}
	}

	public void OpenInstagramPage()
	{
		if (!pageOpening)
		{
			if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Menu)
			{
				AnalyticManager.SendEvent(AnalyticManager.MainMenuInstagram);
				AnalyticManager.LogUI_ButtonEvent("MainMenu", "Instagram");
			}
			else if (UIScreenController.Instance.CurrentScreenType == UIScreenType.Skin)
			{
				AnalyticManager.SendEvent(AnalyticManager.SkinsInstagram);
				AnalyticManager.LogUI_ButtonEvent("SkinScreen", "Instagram");
			}
			StartCoroutine(OpenSocialPageRoutine(instagramAppURL, instagramPageURL, instagramItem));
		}
	}
	
	/// <summary>
	/// Advances Youtube, Instagram, Facebook, Twitter and back to Youtube, but only when the shown
	/// platform is already Opened; otherwise the same button is shown again. Once all four are
	/// opened it changes nothing, and it does not update the analytics property.
	/// </summary>
	public void ChangePlatformButton()
	{
		if (!AllPlatformOpened)
		{
			twitterButton.gameObject.SetActive(false);
			facebookButton.gameObject.SetActive(false);
			youtubeButton.gameObject.SetActive(false);
			instagramButton.gameObject.SetActive(false);

			if (youtubeItem.Opened && CurrentPlatformButtonName == SkinPlatform.Youtube.ToString())
			{
				CurrentPlatformButtonName = SkinPlatform.Instagram.ToString();
				currentPlatformButton = instagramButton.gameObject;
			}
			else if (instagramItem.Opened && CurrentPlatformButtonName == SkinPlatform.Instagram.ToString())
			{
				CurrentPlatformButtonName = SkinPlatform.Facebook.ToString();
				currentPlatformButton = facebookButton.gameObject;
			}
			else if (facebookItem.Opened && CurrentPlatformButtonName == SkinPlatform.Facebook.ToString())
			{
				CurrentPlatformButtonName = SkinPlatform.Twitter.ToString();
				currentPlatformButton = twitterButton.gameObject;
			}
			else if (twitterItem.Opened && CurrentPlatformButtonName == SkinPlatform.Twitter.ToString())
			{
				CurrentPlatformButtonName = SkinPlatform.Youtube.ToString();
				currentPlatformButton = youtubeButton.gameObject;
			}
			currentPlatformButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// With all four opened it cycles in the fixed order Youtube, Instagram, Facebook, Twitter,
	/// starting from the saved name. Otherwise it ignores the saved name and picks the first
	/// unopened platform in that order; with Youtube and Instagram opened, Facebook is shown.
	/// </summary>
	public void NextPlatformButton()
	{
		twitterButton.gameObject.SetActive(false);
		facebookButton.gameObject.SetActive(false);
		youtubeButton.gameObject.SetActive(false);
		instagramButton.gameObject.SetActive(false);

		if (AllPlatformOpened)
		{
			if (CurrentPlatformButtonName.Equals(SkinPlatform.Youtube.ToString()))
			{
				CurrentPlatformButtonName = SkinPlatform.Instagram.ToString();
				currentPlatformButton = instagramButton.gameObject;
			}
			else if(CurrentPlatformButtonName.Equals(SkinPlatform.Instagram.ToString()))
			{
				CurrentPlatformButtonName = SkinPlatform.Facebook.ToString();
				currentPlatformButton = facebookButton.gameObject;
			}
			else if(CurrentPlatformButtonName.Equals(SkinPlatform.Facebook.ToString()))
			{
				CurrentPlatformButtonName = SkinPlatform.Twitter.ToString();
				currentPlatformButton = twitterButton.gameObject;
			}
			else
			{
				CurrentPlatformButtonName = SkinPlatform.Youtube.ToString();
				currentPlatformButton = youtubeButton.gameObject;
			}
		}
		else if (!IsPlatformPageOpened(SkinPlatform.Youtube))
		{
			CurrentPlatformButtonName = SkinPlatform.Youtube.ToString();
			currentPlatformButton = youtubeButton.gameObject;
		}
		else if (!IsPlatformPageOpened(SkinPlatform.Instagram))
		{
			CurrentPlatformButtonName = SkinPlatform.Instagram.ToString();
			currentPlatformButton = instagramButton.gameObject;
		}
		else if (!IsPlatformPageOpened(SkinPlatform.Facebook))//facebook
		{
			CurrentPlatformButtonName = SkinPlatform.Facebook.ToString();
			currentPlatformButton = facebookButton.gameObject;
		}
		else if (!IsPlatformPageOpened(SkinPlatform.Twitter))
		{
			CurrentPlatformButtonName = SkinPlatform.Twitter.ToString();
			currentPlatformButton = twitterButton.gameObject;
		}
		else
		{
			CurrentPlatformButtonName = SkinPlatform.Youtube.ToString();
			currentPlatformButton = youtubeButton.gameObject;
		}
		currentPlatformButton.gameObject.SetActive(true);

		// Refreshes the analytics property after each change of button.
		SetUserSocialProperty();
	}

	private void SetUserSocialProperty()
	{
		socialProperty = string.Empty;
		if (!AllPlatformOpened)
		{
			if (IsPlatformPageOpened(SkinPlatform.Facebook))
			{
				socialProperty += "F";
			}
			if (IsPlatformPageOpened(SkinPlatform.Twitter))
			{
				socialProperty += "T";
			}
			if (IsPlatformPageOpened(SkinPlatform.Youtube))
			{
				socialProperty += "Y";
			}
			if (IsPlatformPageOpened(SkinPlatform.Instagram))
			{
				socialProperty += "I";
			}
		}
		else
		{
			socialProperty = "FTYI";
		}
		AnalyticManager.SetFirebaseUserProperty("Social", socialProperty);
	}
	/// <summary>
	/// Any SkinPlatform value other than these four counts as not opened.
	/// </summary>
	private bool IsPlatformPageOpened(SkinPlatform platform)
	{
		switch (platform)
		{
			case SkinPlatform.Facebook:
				return facebookItem.Opened;

			case SkinPlatform.Twitter:
				return twitterItem.Opened;

			case SkinPlatform.Youtube:
				return youtubeItem.Opened;

			case SkinPlatform.Instagram:
				return instagramItem.Opened;
		}
		return false;
	}
	/// <summary>
	/// Writes 1 under the platform's enum name followed by "PageOpened", for example
	/// "FacebookPageOpened".
	/// </summary>
	private void OpenPlatformPage(SkinPlatform platform)
	{
		PlayerPrefs.SetInt(string.Format("{0}PageOpened", platform), 1);
	}
	/// <summary>
	/// Runs as a coroutine on this component and holds pageOpening until the fallback decision is
	/// made.
	/// </summary>
	public IEnumerator OpenSocialPageRoutine(string appUrl, string pageUrl, SkinItem item)
	{
		pageOpening = true;

		leftApp = false;

		// If an installed app handles this URL, the game pauses and OnApplicationPause sets
		// leftApp.
		Application.OpenURL(appUrl);

		// WaitForSeconds uses scaled time, so while Time.timeScale is 0 this wait does not finish.
		yield return new WaitForSeconds(0.75f);

		// leftApp still true means the app URL worked, so the web page is skipped.
		if (leftApp)
		{
			leftApp = false;
		}
		else
		{
			Application.OpenURL(pageUrl);
			yield return new WaitForSeconds(0.1f);
		}
		// Cleared before the unlock step, so the buttons respond again during the congrats screen.
		pageOpening = false;

		// The unlock and congrats screen happen only the first time an item is opened, and are
		// skipped for a null item.
		if (item != null && !item.Opened)
		{
			yield return new WaitForSeconds(0.1f);
			item.OpenItem();
			UIScreenController.Instance.OpenCongratsScreen();
		}

		// Runs after every attempt, so the shown button moves on even when the item was already
		// opened.
		NextPlatformButton();
	}
}
