/*
 * Offers a revive after death. Each enable restarts the pop-in tweens, shows the player's skin and
 * starts a five-second countdown that opens the death screen when it runs out. Tapping the watch
 * or heart button stops the countdown and either shows a revive rewarded ad or, with none loaded,
 * calls StartGame(false). The ad outcome arrives through AdManager.OnRewardedAdResult, subscribed
 * only while the screen is enabled. A finished ad revives with StartGame(true); anything else
 * opens the death screen.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events; 

public class ReviveScreen : UIScreen
{
    public Animator Animator;
    public Image SkinImage;

    public Button WatchButton;
    public Button HeartButton;
    public Button CloseButton;
    public TextMeshProUGUI WaitText;
    public Transform HeartTransform;
    public Transform WatchButtonTransform;

    private const string CLOSE_OFFER_TEXT = "No, thanks";
    private const string CLOSE_EXPIRED_TEXT = "Close";

    float m_WaitTime;
    Coroutine m_TimeoutRoutine;
    /// <summary>
    /// One cached one-second wait is reused for every countdown tick.
    /// </summary>
    WaitForSeconds wfs = new WaitForSeconds(1f);

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    void Awake()
    {
        WatchButton.onClick.AddListener(Handle_WatchButtonClick);
		HeartButton.onClick.AddListener(Handle_WatchButtonClick);
        // The countdown needs no explicit stop here: opening the death screen deactivates this
        // object, which halts its coroutines.
        CloseButton.onClick.AddListener(() => {
            AnalyticManager.SendEvent("UI_Button_RevivePopup_Close");
            AnalyticManager.LogUI_ButtonEvent("RevivePopup",CLOSE_EXPIRED_TEXT);
            UIScreenController.Instance.OpenDeathScreen();
        });
		
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        AdManager.OnRewardedAdResult += AdManager_OnRewardedAdResult;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AdManager.OnRewardedAdResult -= AdManager_OnRewardedAdResult;
    }

    protected override void ShowScreen()
    {
        base.ShowScreen();
        AnalyticManager.SendEvent("UI_Popup_Revive");
        AnalyticManager.LogUI_PopupEvent("Revive");

        // Killing earlier tweens keeps the endless yoyo loops from a previous show from running
        // alongside the new ones.
        WatchButtonTransform.DOKill();
        HeartTransform.DOKill();
        WaitText.gameObject.SetActive(true);
        WatchButton.gameObject.SetActive(true);

        SkinImage.sprite = GameManager.Instance.Player.SkinData.SkinSprite;

        // The handle is kept so a watch or heart tap can stop the countdown.
        m_TimeoutRoutine = StartCoroutine(WaitForDismiss());
        Animator.Play("Show",-1,0);

        WatchButtonTransform.localScale = Utilities.v3_zero;

        // The button scales from zero to 1.25 in 0.25 s and back to 1 in 0.15 s, then pulses
        // between 1 and 0.85 every 0.5 s indefinitely.
        Sequence s = DOTween.Sequence();
        s.Append(WatchButtonTransform.DOScale(1.25f, 0.25f));
        s.Append(WatchButtonTransform.DOScale(1f, 0.15f));
        s.OnComplete(() => {
            WatchButtonTransform.DOScale(0.85f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        });

        HeartTransform.localScale = Utilities.v3_zero;
        // After a 0.25 s delay the heart grows to full size in 0.2 s, then pulses elastically
        // between 1 and 1.15 indefinitely.
        HeartTransform.DOScale(1f, 0.2f).SetDelay(0.25f).OnComplete(() => {
            HeartTransform.DOScale(1.15f, 0.6f).SetEase(Ease.OutElastic).SetLoops(-1, LoopType.Yoyo);
        });


    }

    void AdManager_OnRewardedAdResult(AdManager.RewardedAdFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
    {
        if (from == AdManager.RewardedAdFrom.Revive)
        {
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
            {
                AnalyticManager.SendEvent("AD_Revive");
                AnalyticManager.LogUI_PopupEvent("AD_Revive");
                DataManager.TotalReviveCount++;
                GameManager.Instance.StartGame(true);
            }
            else
            {
                UIScreenController.Instance.OpenDeathScreen();
            }
        }
    }

    void Handle_WatchButtonClick()
    {
        // Stopping the countdown first keeps it from opening the death screen while the ad plays
        // or the game restarts.
        if (m_TimeoutRoutine != null)
            StopCoroutine(m_TimeoutRoutine);

        AnalyticManager.SendEvent("UI_Button_RevivePopup_Watch");
        AnalyticManager.LogUI_ButtonEvent("RevivePopup", "Watch");

        AnalyticManager.SendEvent("GD_Player_Revive_Kills", (float)ScoreManager.LastKill);
        AnalyticManager.LogGD_PlayerEvent("Revive", "Kills", ScoreManager.LastKill);
        AnalyticManager.SendEvent("GD_Player_Revive_Score", (float)ScoreManager.LastScore);
        AnalyticManager.LogGD_PlayerEvent("Revive", "Score", ScoreManager.LastScore);
        AnalyticManager.SendEvent("GD_Player_Revive_SurvivalTime", ScoreManager.LastSurviveTime);
        AnalyticManager.LogGD_PlayerEvent("Revive", "SurvivalTime", ScoreManager.LastSurviveTime);

        if (AdManager.Instance.IsRewardedAdLoaded())
        {
            DataManager.RewardedAdCount++;
            AnalyticManager.SetRewardedFirebaseAnalyticUserProperty(DataManager.RewardedAdCount);
            UIScreenController.Instance.DisableUIInteraction(2f, m_CanvasGroup);
            AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.Revive);
        }
        else
        {
            // Without a loaded ad the game starts with false, not the revive flag true used after
            // a finished ad.
            GameManager.Instance.StartGame(false);
        }

        
    }

    /// <summary>
    /// Shows 5, 4, 3, 2, 1 a second apart; after the fifth tick m_WaitTime reaches 0, the loop ends
    /// and the expiry is logged.
    /// </summary>
    IEnumerator WaitForDismiss()
    {
        m_WaitTime = 5f;
        while (m_WaitTime > 0f)
        {
            WaitText.text = m_WaitTime.ToString();
            yield return wfs;
            m_WaitTime--;
        }

        AnalyticManager.SendEvent("UI_Button_RevivePopup_Expired");
        AnalyticManager.LogUI_ButtonEvent("RevivePopup","Expired");
        UIScreenController.Instance.OpenDeathScreen();
    }
}
