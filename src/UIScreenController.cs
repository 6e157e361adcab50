/*
 * Singleton that switches screens. ChangeCanvas deactivates the open screen and activates the new
 * one, which fires their UIScreen hooks, and records the current and previous types that screens
 * such as MenuScreen read. Start picks the first-run screen or the menu from total play time.
 * OpenMenuScreen detours to the congrats screen when SkinCollection reports pending items. The
 * controller also runs timed input lockouts for screens' canvas groups.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenController : MonoBehaviour
{
    private static UIScreenController instance;

    public static UIScreenController Instance
    {
        get
        {
            return instance;
        }
    }

    private UIScreenType previousScreenType;

    public UIScreenType PreviousScreenType
    {
        get
        {
            return previousScreenType;
        }
    }

    private UIScreenType currentScreenType;

    public UIScreenType CurrentScreenType
    {
        get
        {
            return currentScreenType;
        }
    }

    private GameObject openedScreen;

    public CanvasScaler _CanvasScaler;

    [Header("Screens")]
    public FirstScreen FirstScreen;

    public MenuScreen MenuScreen;
    public SkinScreen SkinScreen;
    public GameScreen GameScreen;
    public DeathScreen DeathScreen;
    public ReviveScreen ReviveScreen;
    public ShareScreenshotScreen ShareScreenshotScreen;
    public CongratsScreen CongratsScreen;

    public GameObject ConnectionLostScreen;

    [Header("Popups")]
    public TutorialPopup TutorialPopup;
    public TutorialWebPopup TutorialWebPopup;
    public TrySkinPopup TrySkinPopup;
    public RewardedSkinPopup RewardedSkinPopup;
    public RatePopup RatePopup;

    /// <summary>
    /// The first instance wins, and any later copy destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        SkinCollection.Instance.DailyPlayCalculation();

        // A total play time of zero means no game has been played yet, so the first-run screen
        // opens.
        if (ScoreManager.TotalPlayTime > 0)
        {
            OpenMenuScreen();
        }
        else
        {
            OpenFirstScreen();
        }
    }

    public void ChangeCanvas(UIScreenType type, GameObject screenObject)
    {
        // Types are updated before the objects switch, so the old screen's HideScreen and then the
        // new screen's ShowScreen both see the new current and previous types.
        previousScreenType = currentScreenType;
        currentScreenType = type;

        if (openedScreen != null)
        {
            openedScreen.SetActive(false);
        }

        // A null screenObject just closes the current screen and leaves none recorded as open.
        if(screenObject != null)
        {
            screenObject.SetActive(true);
        }
        
        openedScreen = screenObject;
    }

    public void OpenFirstScreen()
    {
        ChangeCanvas(UIScreenType.First, FirstScreen.gameObject);
    }

    public void OpenMenuScreen()
    {
        SkinCollection.Instance.CheckItems();

        // Any pending index sends the player to the congrats screen instead of the menu.
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            OpenCongratsScreen();
        }
        else
        {
            ChangeCanvas(UIScreenType.Menu, MenuScreen.gameObject);
        }
    }

    public void OpenGameScreen()
    {
        ChangeCanvas(UIScreenType.Game, GameScreen.gameObject);
    }

    public void OpenDeathScreen()
    {
        ChangeCanvas(UIScreenType.Death, DeathScreen.gameObject);
    }

    public void OpenScreenshotScreen()
    {
        ChangeCanvas(UIScreenType.Screenshot, ShareScreenshotScreen.gameObject);
    }

    public void OpenSkinScreen()
    {
        ChangeCanvas(UIScreenType.Skin, SkinScreen.gameObject);
    }

    public void OpenCongratsScreen()
    {
        ChangeCanvas(UIScreenType.Congrats, CongratsScreen.gameObject);
    }

    public void OpenReviveScreen()
    {
        ChangeCanvas(UIScreenType.Revive, ReviveScreen.gameObject);
    }


    IEnumerator DisableUIInteractionRoutine(float seconds, CanvasGroup canvasGroup)
    {
        canvasGroup.interactable = false;
        // Real-time waiting makes the lockout last the full duration regardless of Time.timeScale.
        yield return new WaitForSecondsRealtime(seconds);
        canvasGroup.interactable = true;
    }

    public void DisableUIInteraction(float seconds, CanvasGroup canvasGroup)
    {
        // The coroutine runs on the controller, so the timer keeps going even if the screen owning
        // canvasGroup is deactivated.
        StartCoroutine(DisableUIInteractionRoutine(seconds, canvasGroup));
    }
}
