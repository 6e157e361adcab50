/*
 * Runs the main menu. Each time the screen is enabled it fills in the best and last run stats.
 * After a death or screenshot screen it may show a rate popup or an interstitial ad, and it
 * chooses between the plain play button and the rewarded "start stronger" area. Listeners wired
 * once in Start lead to GameManager.StartGame, either directly or after a rewarded ad whose
 * outcome comes back through AdManager.OnRewardedAdResult. That event and the cross-promotion
 * event are subscribed in ShowScreen and removed in HideScreen, so they only reach this screen
 * while it is shown. The player name and vibration setting are written straight into GameManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events; 
using DalraVo.Crosspromotion;

public class MenuScreen : UIScreen
{
    public RectTransform ScreenContainer;
    public TextMeshProUGUI BestKillText;
    public TextMeshProUGUI BestScoreText;
    public TextMeshProUGUI BestSurviveTimeText;

    public TextMeshProUGUI LastKillText;
    public TextMeshProUGUI LastScoreText;
    public TextMeshProUGUI LastSurviveTimeText;

    [SerializeField]
    private Button m_PlayButton;
    [SerializeField]
    private GameObject m_StartStrongerArea;
    [SerializeField]
    private Button m_PlayStrongerButton;
    
    [SerializeField]
    private Button m_SmallPlayButton;
    [SerializeField]
    private Button m_TutorialButton;

    [SerializeField]
    private Button m_RateButton;
    [SerializeField]
    private Button m_ShareButton;
    [SerializeField]
    private Button m_LeaderboardButton;
    [SerializeField]
    private Button m_SkinsButton;
    [SerializeField]
    private Button m_NoAdsButton;

    [SerializeField]
    private Button m_RestoreIAPButton;

    [SerializeField]
    private Toggle m_VibrationToggle;
    [SerializeField]
    private InputField m_NameInput;

    public TextMeshProUGUI StartStrongerExtraText;

    [SerializeField]
    private Button m_CrossPromo;

    [SerializeField]
    private GameObject m_SocialMediaButtons;

    [SerializeField]
    private GameObject m_GameTitle;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    private void Start()
    {
        // The toggle is the inverse of GameManager.Vibration, so isOn true means vibration off,
        // and the listener below keeps the same inversion.
        m_VibrationToggle.isOn = !GameManager.Instance.Vibration;

        m_PlayButton.onClick.AddListener(Handle_PlayButton);
        m_SmallPlayButton.onClick.AddListener(Handle_PlayButton);
        m_TutorialButton.onClick.AddListener(Handle_TutorialButton);

        m_RateButton.onClick.AddListener(Handle_RateButton);
        m_ShareButton.onClick.AddListener(Handle_ShareButton);
        m_LeaderboardButton.onClick.AddListener(Handle_LeaderboardButton);
        m_SkinsButton.onClick.AddListener(Handle_SkinsButton);
        m_NameInput.onValueChanged.AddListener(Handle_NameInputValueChange);
        // The stored name is assigned after the change listener is attached, so if it differs from
        // the field's current text the listener writes the same value back to GameManager.
        m_NameInput.text = GameManager.Instance.PlayerName;

        m_VibrationToggle.onValueChanged.AddListener((bool isOn) => {
            GameManager.Instance.Vibration = !isOn;
        });
        m_PlayStrongerButton.onClick.AddListener(() => {
            AnalyticManager.SendEvent(AnalyticManager.MainMenuStartStronger);
            AnalyticManager.LogUI_ButtonEvent("MainMenu", "StartStronger");

            // With no rewarded ad loaded, this falls back to an ordinary start without extra
            // missiles. When an ad is shown, the game only starts later, in
            // AdManager_OnRewardedAdResult.
            if (AdManager.Instance.IsRewardedAdLoaded())
            {
                DataManager.RewardedAdCount++;
                AnalyticManager.SetRewardedFirebaseAnalyticUserProperty(DataManager.RewardedAdCount);
                // Input on this menu's canvas group is blocked for 2 real-time seconds while the
                // ad is requested.
                UIScreenController.Instance.DisableUIInteraction(2f, m_CanvasGroup);
                AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.BigButton);
            }
            else
            {
                Handle_PlayButton();
            }
        });

        // With ShipExtraMissileCount 3 this reads "+3 MISSILES", the same count
        // Handle_StartStronger passes to StartGame.
        StartStrongerExtraText.text = string.Format("+{0} MISSILES", GameManager.Instance.Values.ShipExtraMissileCount);
        // The restore button stays on Apple platforms alone, where IAPButton forwards restores.
        m_RestoreIAPButton.gameObject.SetActive(DalraVo.IAP.IAPButton.IsRestorePlatform);
        // On devices without vibration support the toggle is hidden and the setting is forced off.
        if (!SystemInfo.supportsVibration) {
			m_VibrationToggle.gameObject.SetActive (false);
            GameManager.Instance.Vibration = false;
        }
    }

    /// <summary>
    /// Runs on every enable through UIScreen.OnEnable. PreviousScreenType already names the screen
    /// just left, because ChangeCanvas updates it before activating this object.
    /// </summary>
    protected override void ShowScreen()
    {
        base.ShowScreen();
        // Interaction is restored on each show, whatever DisableUIInteraction timer may still be
        // running on UIScreenController.
        m_CanvasGroup.interactable = true;
        AdManager.OnRewardedAdResult += AdManager_OnRewardedAdResult;
        CrossPromotionHandler.OnCrossPromotionSuccess += Handle_CrossPromotionSuccess;
        // Called directly once so the button reflects a texture that is already loaded, not only
        // future success events; a null texture hides the button.
        Handle_CrossPromotionSuccess(CrossPromotionHandler.Instance.GetAdTexture());

        SetPlayerStats();
        // Only a return from a death or screenshot screen can trigger these. The rate popup takes
        // priority, so at most one of the popup and the interstitial is shown per visit.
        if (UIScreenController.Instance.PreviousScreenType == UIScreenType.Screenshot ||
            UIScreenController.Instance.PreviousScreenType == UIScreenType.Death)
        {
            if (UIScreenController.Instance.RatePopup.CanShowRate(ScoreManager.LastSurviveTime))
            {
                UIScreenController.Instance.RatePopup.ShowPopup();
            }
            else
            if (AdManager.Instance.CanShowInterstitialAd(ScoreManager.LastSurviveTime))
            {
                DataManager.InterstitialAdCount++;
                AnalyticManager.SetInterstitialFirebaseAnalyticUserProperty(DataManager.InterstitialAdCount);
                UIScreenController.Instance.DisableUIInteraction(2f, m_CanvasGroup);
                AdManager.Instance.ShowInterstitialAd();
            }
        }

        // Coming from the first-run screen, the rewarded start is never offered and the plain play
        // button is shown.
        if(UIScreenController.Instance.PreviousScreenType != UIScreenType.First)
            SetPlayButtonArea(AdManager.Instance.CanShowRewardedAd(AdManager.RewardedAdFrom.BigButton));
        else
            SetPlayButtonArea(false);
    }

    protected override void HideScreen()
    {
        // Removing the handlers subscribed in ShowScreen keeps repeated shows from stacking
        // duplicate handlers.
        AdManager.OnRewardedAdResult -= AdManager_OnRewardedAdResult;
        CrossPromotionHandler.OnCrossPromotionSuccess -= Handle_CrossPromotionSuccess;
    }

    /// <summary>
    /// The cross-promotion button stands only while a campaign is loaded, showing its picture.
    /// </summary>
    private void Handle_CrossPromotionSuccess(Texture2D texture)
    {
        // A new sprite is built from the full texture with a centred pivot each time a non-null
        // texture arrives.
        m_CrossPromo.gameObject.SetActive(texture != null);
        if (texture != null)
            m_CrossPromo.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Exactly one of the two is visible: the rewarded area replaces the plain play button, never
    /// both.
    /// </summary>
    private void SetPlayButtonArea(bool canShowRewarded)
    {
        if (canShowRewarded)
        {
            m_StartStrongerArea.SetActive(true);
            m_PlayButton.gameObject.SetActive(false);
        }
        else
        {
            m_StartStrongerArea.SetActive(false);
            m_PlayButton.gameObject.SetActive(true);
        }
    }

    private void SetPlayerStats()
    {
        // Values use plain ToString, so survive time appears exactly as stored, without time
        // formatting.
        BestKillText.text = ScoreManager.BestKill.ToString();
        BestScoreText.text = ScoreManager.BestScore.ToString();
        BestSurviveTimeText.text = ScoreManager.BestSurviveTime.ToString();

        LastKillText.text = ScoreManager.LastKill.ToString();
        LastScoreText.text = ScoreManager.LastScore.ToString();
        LastSurviveTimeText.text = ScoreManager.LastSurviveTime.ToString();
    }

    /// <summary>
    /// Counts the play, logs it and starts a normal game with zero extra missiles. It also serves
    /// as the fallback when no rewarded ad is loaded or the ad is not finished.
    /// </summary>
    void Handle_PlayButton()
    {
        DataManager.TotalPlayCount++;
        AnalyticManager.SendEvent(AnalyticManager.MainMenuPlay);
        AnalyticManager.LogUI_ButtonEvent("MainMenu", "Play");

        GameManager.Instance.StartGame(false, null, 0);
    }

    /// <summary>
    /// Starts the same game as Handle_PlayButton but without the play counter or analytics.
    /// </summary>
    public void StartGame()
    {
        GameManager.Instance.StartGame(false, null, 0);
    }

	/// <summary>
	/// Reached only from AdManager_OnRewardedAdResult after a big-button rewarded ad closes
	/// finished.
	/// </summary>
	void Handle_StartStronger()
	{
		GameManager.Instance.StartGame(false, null, GameManager.Instance.Values.ShipExtraMissileCount);
    }

    public void Handle_TutorialButton()
    {
        AnalyticManager.SendEvent(AnalyticManager.MainMenuTutorial);
        AnalyticManager.LogUI_ButtonEvent("MainMenu", "Tutorial");

        UIScreenController.Instance.TutorialPopup.ShowPopup();
    }

    void Handle_RateButton()
    {
        AnalyticManager.SendEvent("UI_Button_MainMenu_RateApp");
        AnalyticManager.LogUI_ButtonEvent("MainMenu", "RateApp");
        AnalyticManager.SetFirebaseUserProperty("Rate", "Yes");

        UIScreenController.Instance.RatePopup.OpenRatePage();
    }

    void Handle_ShareButton()
    {
        AnalyticManager.SendEvent(AnalyticManager.MainMenuShareGame);
        AnalyticManager.LogUI_ButtonEvent("MainMenu", "ShareGameLink");

        UM_ShareUtility.ShareMedia("Share...", "Hey! I've just found this awesome game! #skyroyaleio " + Utils.StorePageURL);
    }

    void Handle_LeaderboardButton()
    {
        AnalyticManager.SendEvent(AnalyticManager.MainMenuLeaderboard);
        AnalyticManager.LogUI_ButtonEvent("MainMenu", "Leaderboard");

        SocialPlatformsManager.Instance.ShowLeaderboard();
    }

    void Handle_SkinsButton()
    {
        AnalyticManager.SendEvent(AnalyticManager.MainMenuSkins);
        AnalyticManager.LogUI_ButtonEvent("MainMenu", "Skins");

        UIScreenController.Instance.OpenSkinScreen();
    }

    void Handle_NameInputValueChange(string value)
    {
        GameManager.Instance.PlayerName = value;
    }

    private void AdManager_OnRewardedAdResult(AdManager.RewardedAdFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
    {
        // Results for other ad sources, such as the revive ad, are ignored here.
        if (from == AdManager.RewardedAdFrom.BigButton)
        {
            // Any result other than CLOSE_FINISHED still starts a game, just without the extra
            // missiles.
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
            {
                AnalyticManager.SendEvent("AD_StartStronger");
                AnalyticManager.SendFirebaseEvent("AD_StartStronger");
                AnalyticManager.SendFacebookEvent("AD_StartStronger");
                DataManager.TotalStartStrongerCount++;
                Handle_StartStronger();
            }
            else
            {
                Handle_PlayButton();
            }
        }
    }
}
