/*
 * Manages rewarded video and interstitial ads through the IronSource SDK as a scene singleton,
 * turning SDK callbacks into its own static events and analytics event strings. Start initializes
 * both ad units and launches a coroutine that requests interstitials on a growing wait schedule
 * until one fills, then starts a real-time expiry that requests again. Rewarded results pass
 * through shared flags: the show call presets an aborted result, reward or failure callbacks
 * overwrite it, and the close callback or a half-second delayed coroutine raises
 * OnRewardedAdResult with the source stored at show time. Game start events count down the gap
 * before the big-button reward can be offered again, and a session count change stops all
 * coroutines and resets both flows.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml.Schema;
using DalraVo.IAP;
public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Listeners receive the source stored by ShowRewardedAd, an overall status and the detailed
    /// outcome, so one handler can tell a revive reward from a skin reward.
    /// </summary>
    public delegate void RewardedAdResultAction(RewardedAdFrom from, AdStatus status, RewardedVideoResult result);
    public delegate void BannerAction();
    public delegate void InterstitialAdResultAction(AdStatus status);
    public delegate void RewardedAdRemoveAction();
    /// <summary>
    /// Identifies who asked for a rewarded video; only BigButton is held back by the show-gap
    /// countdown in CanShowRewardedAd.
    /// </summary>
    public enum RewardedAdFrom
    {
        None,
        BigButton,
        Revive,
        OpenSkin,
        TrySkin
    }
    /// <summary>
    /// NONE means no answer has arrived yet; the interstitial request loop waits while the result
    /// stays NONE.
    /// </summary>
    enum AdRequestResult
    {
        NONE,
        NO_FILL,
        FILLED,
        ERROR
    }
    public enum AdStatus
    {
        OK,
        ERROR
    }
    /// <summary>
    /// Enum names are sent as analytics event ids, often with a result or error code appended, for
    /// example AD_INT_REQ_NO_FILL.
    /// </summary>
    enum AdAnalyticEvents
    {
        AD_INT_REQ,
        AD_INT_SHOW,
        AD_INT_SHOW_OPEN,
        AD_INT_SHOW_CLOSE,
        AD_INT_SHOW_CLICK,
        AD_INT_TIMEOUT,
        AD_REW_REQ,
        AD_REW_SHOW,
        AD_REW_SHOW_OPEN,
        AD_REW_SHOW_START,
        AD_REW_SHOW_END,
        AD_REW_TIMEOUT,
        AD_BANNER_REQ,
        AD_BANNER_SHOW,
    };
    public enum RewardedVideoResult
    {
        NONE,
        CLOSE_FINISHED,
        CLOSE_ABORTED,
        ERROR,
    }
    /// <summary>
    /// Set by the first Awake; later copies destroy their own GameObject.
    /// </summary>
    private static AdManager instance = null;

    /// <summary>
    /// Seconds that must pass since interstitialCountDownStart before CanShowInterstitialAd allows
    /// another interstitial.
    /// </summary>
    [SerializeField]
    private float interstitialWaitTime;
    [SerializeField]
    private float interstitialMinPlayTime;
    /// <summary>
    /// Waits in seconds before each successive interstitial request; once the index passes the end,
    /// the last value is reused for every further retry.
    /// </summary>
    [SerializeField]
    private float[] interstitialAdWaitIntervals;
    [SerializeField]
    private float[] rewardedAdWaitIntervals;
    /// <summary>
    /// Number of game starts required between big-button rewards; entry n applies after the nth
    /// setup, and the last entry repeats, so the array must hold at least one value.
    /// </summary>
    [SerializeField]
    private int[] rewardedAdShowGaps;
    /// <summary>
    /// Measured with Time.unscaledTime, so game pauses that change timeScale still count toward the
    /// wait.
    /// </summary>
    private float interstitialCountDownStart = 0f;
    [SerializeField]
    private float showBannerWaitTime;
    private bool isShowingBanner = false;

    public static AdManager Instance
    {
        get
        {
            return instance;
        }
    }
    public static event InterstitialAdResultAction OnInterstitialAdResult;
    public static event RewardedAdResultAction OnRewardedAdResult;
    public static event RewardedAdRemoveAction OnRewardedAdRemoved;
    public static event BannerAction OnBannerShow;

    public float InterstitialWaitTime
    {
        get
        {
            return interstitialWaitTime;
        }
    }
    public float InterstitialMinPlayTime
    {
        get
        {
            return interstitialMinPlayTime;
        }
    }
    public bool IsShowingBanner
    {
        get
        {
            return isShowingBanner;
        }
    }





    const string APP_KEY = "YOUR_IRONSOURCE_APP_KEY";
    /// <summary>
    /// Turned off when the no-ads purchase is detected; all interstitial request, readiness and
    /// show paths check it first.
    /// </summary>
    private bool isInterstitialEnabled = false;

    private AdRequestResult interstitialAdRequestResult;
    /// <summary>
    /// Expiry coroutine started when an interstitial fills; showing the ad stops it so a used ad
    /// does not trigger a timeout request.
    /// </summary>
    private Coroutine waitUntilInterstitialAdTimeOut;

    private Coroutine requestInterstitialAdRoutine = null;

    /// <summary>
    /// Guards against two request loops running at once; code that stops the loop must clear it,
    /// because a stopped coroutine never reaches its own reset.
    /// </summary>
    private bool interstitialRequesting = false;

    private AdRequestResult rewardedAdRequestResult;

    private Coroutine waitForBannerRoutine = null;

    /// <summary>
    /// Kept from ShowRewardedAd until the result event fires, since the SDK callbacks do not carry
    /// the source.
    /// </summary>
    private RewardedAdFrom rewardedAdFrom = RewardedAdFrom.None;

    /// <summary>
    /// Shared between the show call, the SDK callbacks and the delayed close coroutine; whichever
    /// callback writes last decides the reported outcome.
    /// </summary>
    RewardedVideoResult rewardedVideoResult;
    private bool isRewardedVideoClosed = false, isThereRewardedResult = false;

    private float INT_AD_TIMEOUT_SEC = 240;
    private float REW_AD_TIMEOUT_SEC = 255;

    private bool canShowBanner = false;
    private bool isBannerLoaded = false;
    private bool gamePlaying;
    /// <summary>
    /// Game starts still needed before the big-button reward is allowed; zero means it may be
    /// shown.
    /// </summary>
    private int countDownForIncentivizedAd = 0;
    private int watchAdClickCount = 0;

    /// <summary>
    /// True while CloseRewardedAdWithDelay is waiting, so a second close does not start a second
    /// delayed result and Restart knows to start it again.
    /// </summary>
    private bool rewardedDelay = false;
    /// <summary>
    /// Cached so the offline polling loop does not allocate a new wait object every second.
    /// </summary>
    private WaitForSeconds wfs1sec = new WaitForSeconds(1);

	void Awake()
	{
		// Only the first instance registers itself; the flag below is still set on every copy
		// before a duplicate is destroyed.
		if (instance == null)
		{
            instance = this;
		}
		else
		{
			Destroy (gameObject);
		}
        isInterstitialEnabled = true;

    }
	
	void Start ()
    {
        interstitialRequesting = false;
        
        // Both ad units are initialized with the same key before any load or availability query is
        // made.
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.init(APP_KEY, IronSourceAdUnits.REWARDED_VIDEO);
        IronSource.Agent.init(APP_KEY, IronSourceAdUnits.INTERSTITIAL);
        IronSource.Agent.reportAppStarted();
        // The interstitial wait clock starts at launch, so no interstitial can be shown before
        // interstitialWaitTime has passed.
        interstitialCountDownStart = Time.unscaledTime;
        requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine());


        // Takes the first gap, for example gaps {0, 3, 5} give a countdown of 0, so the big button
        // is available at once, and moves the index to 1.
        countDownForIncentivizedAd = watchAdClickCount < rewardedAdShowGaps.Length ? rewardedAdShowGaps[watchAdClickCount] : 
            rewardedAdShowGaps[rewardedAdShowGaps.Length - 1];
        watchAdClickCount = watchAdClickCount + 1;
    }

    private void OnEnable()
    {
        // The handlers are attached to static events, so the matching removals in OnDisable keep a
        // disabled or destroyed manager from receiving callbacks.
        GameManager.OnGameStart += GameManager_OnGameStart;
        GameManager.OnGameEnd += GameManager_OnGameEnd;
        Utils.OnSessionCountChanged += Utils_OnSessionCountChanged;
        //Subscribe to rewarded events
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        // Subscribe to interstitial events
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
    }

    private void OnDisable()
    {
        GameManager.OnGameStart -= GameManager_OnGameStart;
        GameManager.OnGameEnd -= GameManager_OnGameEnd;
        Utils.OnSessionCountChanged -= Utils_OnSessionCountChanged;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;

        //interstitial ad events
        IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;

    }

    void OnApplicationPause(bool isPaused)
    {
        // Forwards the pause state so the SDK can react to the app losing or regaining focus.
        IronSource.Agent.onApplicationPause(isPaused);
    }


    private void Utils_OnSessionCountChanged()
    {
        
        // A session count change resets interstitial timing and the rewarded gap sequence as if
        // the app had just started.
        Restart();
    }


    private void Restart()
    {
        // Stops every coroutine on this object; a pending CloseRewardedAdWithDelay is started again,
        // so a video closing while the session count changes still delivers its result.
        StopAllCoroutines();
        if (rewardedDelay)
        {
            rewardedDelay = false;
            StartCoroutine(CloseRewardedAdWithDelay());
        }
        RestartInterstitial();
        RestartRewarded();
    }

    public void RestartInterstitial()
    {
        isInterstitialEnabled = true;
        // With no ads purchased the request loop is not restarted, leaving interstitials off until
        // the next restart checks again.
        isInterstitialEnabled = !NoAdsHandler.Instance.IsNoAdsPurchased();
        if (waitUntilInterstitialAdTimeOut != null)
        {
            StopCoroutine(waitUntilInterstitialAdTimeOut);
            waitUntilInterstitialAdTimeOut = null;
        }

        if (requestInterstitialAdRoutine != null)
        {
            StopCoroutine(requestInterstitialAdRoutine);
            requestInterstitialAdRoutine = null;
        }
        // Cleared by hand because the loop that would reset it has just been stopped.
        interstitialRequesting = false;

        interstitialAdRequestResult = AdRequestResult.NONE;

        if(isInterstitialEnabled)
        {
            interstitialCountDownStart = Time.unscaledTime;
            requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine());
        }
        Debug.LogFormat("Is Interstitial Enabled : {0}", isInterstitialEnabled);
    }

   
    
    private void RestartRewarded()
    {
        // Same gap selection as Start, beginning again from the first entry, so the big-button
        // schedule starts over each session.
        countDownForIncentivizedAd = 0;
        watchAdClickCount = 0;
        countDownForIncentivizedAd = watchAdClickCount < rewardedAdShowGaps.Length ? rewardedAdShowGaps[watchAdClickCount] :
            rewardedAdShowGaps[rewardedAdShowGaps.Length - 1];
        watchAdClickCount = watchAdClickCount + 1;
    }

    private void GameManager_OnGameStart()
    {
        // Counts games down and stops at zero; with a gap of 3, three game starts re-enable the
        // big button.
        if (countDownForIncentivizedAd > 0)
        {
            countDownForIncentivizedAd--;
        }
        gamePlaying = true;
    }

    private void GameManager_OnGameEnd()
    {
        gamePlaying = false;
    }


    public bool CanShowRewardedAd(RewardedAdFrom from)
    {
        if (IsRewardedAdLoaded())
        {
            if (from == RewardedAdFrom.BigButton)
            {
                // Only big-button requests wait for the countdown; revive and skin requests are
                // allowed whenever a video is available.
                return countDownForIncentivizedAd==0? true: false;
            }
            return true;
        }
        return false;
    }

    public bool IsRewardedAdLoaded()
    {
        // Asking this has a side effect: when no video is available but the device is online, a
        // no-fill result is recorded and OnRewardedAdRemoved is raised.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            return true;
        }
        else if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            HandleRewardedRequestResult(AdRequestResult.NO_FILL);
        }
        return false;
    }

    public void ShowRewardedAd(RewardedAdFrom from)
    {
        // Stored before the availability check so the failure path also reports the right source.
        rewardedAdFrom = from;
        if (IsRewardedAdLoaded())
        {
            // Counts as aborted until the SDK reports the reward, so a close without any result
            // event is not rewarded after the delay.
            rewardedVideoResult = RewardedVideoResult.CLOSE_ABORTED;
            isRewardedVideoClosed = false;
            isThereRewardedResult = false;
            IronSource.Agent.showRewardedVideo();
            // The next gap is set as soon as the video is shown, even if the viewer later aborts;
            // for gaps {0, 3, 5} the second big-button show sets 3 and later shows set 5.
            if (from == RewardedAdFrom.BigButton)
            {
                countDownForIncentivizedAd = watchAdClickCount < rewardedAdShowGaps.Length ? rewardedAdShowGaps[watchAdClickCount] :
                    rewardedAdShowGaps[rewardedAdShowGaps.Length - 1];
                watchAdClickCount = watchAdClickCount + 1;
            }
        }
        else
        {
            Debug.Log("rewarded video not loaded");
            // Reuses the SDK failure handler so callers get the same ERROR result event whether
            // the SDK or this check fails; the locally built error carries code 0.
            RewardedVideoAdShowFailedEvent(new IronSourceError(0,"Rewarded Video not loaded"));
        }
    }

    private void RemoveRewardedAd()
    {
        // Listeners should hide any rewarded offer; this is raised for every request result other
        // than FILLED.
        if(OnRewardedAdRemoved != null)
        {
            OnRewardedAdRemoved();
        }
    }

    #region RewardedAd Event Callback Methods

    //Invoked when the RewardedVideo ad view is about to be closed.
    //Your activity will now regain its focus.
    void RewardedVideoAdClosedEvent()
    {
        // The reward event can arrive after the close event, so when no result is known yet the
        // decision is left to a half-second delay.
        isRewardedVideoClosed = true;
        // When the reward already arrived the result is raised at once; any other recorded result
        // is reported as an error.
        if (!isThereRewardedResult)
        {
            StartCoroutine(CloseRewardedAdWithDelay());
        }
        else if (rewardedVideoResult == RewardedVideoResult.CLOSE_FINISHED)
        {
            HandleRewardedAdResultCallback(AdStatus.OK, RewardedVideoResult.CLOSE_FINISHED);
        }
        else
        {
            HandleRewardedAdResultCallback(AdStatus.ERROR, RewardedVideoResult.ERROR);
        }
    }

    IEnumerator CloseRewardedAdWithDelay()
    {
        // The guard keeps two closes from raising two results; Restart clears it before starting
        // this again.
        if (!rewardedDelay)
        {
            rewardedDelay = true;
            // After this wait, a reward callback that arrived late has overwritten the preset
            // aborted value, so it is reported as finished.
            yield return new WaitForSeconds(.5f);
            if (rewardedVideoResult == RewardedVideoResult.CLOSE_FINISHED)
            {
                HandleRewardedAdResultCallback(AdStatus.OK, RewardedVideoResult.CLOSE_FINISHED);
            }
            else
            {
                HandleRewardedAdResultCallback(AdStatus.ERROR, RewardedVideoResult.ERROR);
            }
            rewardedDelay = false;
        }
    }

    //Invoked when the user completed the video and should be rewarded. 
    //If using server-to-server callbacks you may ignore this events and wait for the callback from the ironSource server.
    //
    //@param placement - the placement the user completed a video from.
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // If this arrives before the close, the close handler raises the result immediately; if
        // after, the delayed coroutine picks it up.
        isThereRewardedResult = true;
        rewardedVideoResult = RewardedVideoResult.CLOSE_FINISHED;
        // Sends AD_REW_SHOW_CLOSE_FINISHED.
        SendAnalyticEvent(String.Format("{0}_{1}", AdAnalyticEvents.AD_REW_SHOW,rewardedVideoResult));
    }

    //The rewarded video ad was failed to show.
    //
    //@param error - The reason for the error
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        isThereRewardedResult = true;
        rewardedVideoResult = RewardedVideoResult.ERROR;
        // Sends, for example, AD_REW_SHOW_ERROR_0 for the locally built not-loaded error.
        SendAnalyticEvent(String.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_REW_SHOW, rewardedVideoResult,error.getErrorCode()));
        // No close follows a failed show, so the result is raised here.
        HandleRewardedAdResultCallback(AdStatus.ERROR, RewardedVideoResult.ERROR);
    }

    //Invoked when the Rewarded Video ad view has opened.
    //Your activity will loose focus. Please avoid performing heavy 
    //tasks till the video ad will be closed.
    void RewardedVideoAdOpenedEvent()
    {
        SendAnalyticEvent(AdAnalyticEvents.AD_REW_SHOW_OPEN.ToString());
    }

    //Invoked when the video ad starts playing. 
    void RewardedVideoAdStartedEvent()
    {
        SendAnalyticEvent(AdAnalyticEvents.AD_REW_SHOW_START.ToString());
    }

    //Invoked when the video ad finishes playing. 
    void RewardedVideoAdEndedEvent()
    {
        SendAnalyticEvent(AdAnalyticEvents.AD_REW_SHOW_END.ToString());
    }

    //Invoked when the Rewarded Video availability changed to 'true'.
    //This means that a Rewarded Video is available and ready to be shown.
    //You are allowed to show a rewarded video only when this event has been invoked.
    //
    // @param available - availability changed to true/false
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        // Only availability becoming true is handled; a change to false does not raise
        // OnRewardedAdRemoved here.
        if (available)
        {
            HandleRewardedRequestResult(AdRequestResult.FILLED);
        }
    }

    private void HandleRewardedRequestResult(AdRequestResult result)
    {
        SendAnalyticEvent(string.Format("{0}_{1}", AdAnalyticEvents.AD_REW_REQ, result));
        rewardedAdRequestResult = result;
        // Both NO_FILL from IsRewardedAdLoaded and any other non-filled result remove the rewarded
        // offer.
        if (result != AdRequestResult.FILLED)
        {
            RemoveRewardedAd();
        }
    }
    #endregion RewardedAd Event Callback Methods

    private void HandleRewardedAdResultCallback(AdStatus status, RewardedVideoResult result)
    {
        // The static event is checked for null because raising it with no subscribers would throw.
        if (OnRewardedAdResult != null)
        {
            OnRewardedAdResult(rewardedAdFrom, status, result);
        }
    }

    public bool CanShowInterstitialAd(float playLength)
    {
        // All four conditions must hold, for example a wait of 60 with the countdown started at
        // 100 s, a current time of 170 s, a play length of 25 against a minimum of 20, and a
        // loaded ad give true.
        return isInterstitialEnabled && (Time.unscaledTime - interstitialCountDownStart) >= interstitialWaitTime && playLength >= interstitialMinPlayTime && IsInterstitialAdLoaded();
    }

    public bool IsInterstitialAdLoaded()
    {
        return isInterstitialEnabled && IronSource.Agent.isInterstitialReady();
    }

    public void RequestInterstitialAd()
    {
        // Reset before loading so the request loop waits for the answer to this load rather than
        // an earlier one.
        interstitialAdRequestResult = AdRequestResult.NONE;
        if (isInterstitialEnabled)
        {
            IronSource.Agent.loadInterstitial();
        }
    }

    public void ShowInterstitialAd()
    {
        if (isInterstitialEnabled && IsInterstitialAdLoaded())
        {
            IronSource.Agent.showInterstitial();
            // The ready ad is being used, so its pending expiry must not start a new request.
            if (waitUntilInterstitialAdTimeOut != null)
            {
                StopCoroutine(waitUntilInterstitialAdTimeOut);
                waitUntilInterstitialAdTimeOut = null;
            }
            // Schedules the next request cycle and restarts the wait clock five seconds after
            // showing.
            StartCoroutine(WaitForInterstitialRequest());
        }
        else
        {
            Debug.Log("interstitialAd null");
            // Goes through the SDK failure handler so listeners get an ERROR result and the
            // failure is logged to analytics with code 0.
            InterstitialAdShowFailedEvent(new IronSourceError(0, "Interstitial Ad not loaded"));
        }
    }
    #region Interstisal Ad Event Callback Methods
    void InterstitialAdReadyEvent()
    {
        HandleInterstitialRequestResult(AdRequestResult.FILLED);
        SendAnalyticEvent(String.Format("{0}_{1}", AdAnalyticEvents.AD_INT_REQ, AdRequestResult.FILLED));
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        // Code 510 is reported as NO_FILL and every other code as ERROR; either value ends the
        // loop's wait and leads to another request.
        if (error.getErrorCode() == 510)
        {
            HandleInterstitialRequestResult(AdRequestResult.NO_FILL);
            SendAnalyticEvent(String.Format("{0}_{1}", AdAnalyticEvents.AD_INT_REQ, AdRequestResult.NO_FILL));
        }
        else
        {
            HandleInterstitialRequestResult(AdRequestResult.ERROR);
            SendAnalyticEvent(String.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_INT_REQ, AdRequestResult.ERROR,error.getErrorCode()));
        }
    }

    private void HandleInterstitialRequestResult(AdRequestResult result)
    {
        // Setting a value other than NONE releases the WaitUntil in RequestInterstitialAdRoutine.
        interstitialAdRequestResult = result;
    }

    void InterstitialAdShowSucceededEvent()
    {
        // Listeners hear OK as soon as the SDK confirms the show, before the ad is closed.
        AdStatus status = AdStatus.OK;
        HandleInterstitialAdResultCallback(status);
        SendAnalyticEvent(String.Format("{0}_{1}", AdAnalyticEvents.AD_INT_SHOW, status));
    }


    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        AdStatus status = AdStatus.ERROR;
        HandleInterstitialAdResultCallback(status);
        SendAnalyticEvent(String.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_INT_SHOW, status,error.getErrorCode()));
    }

    void InterstitialAdClickedEvent()
    {
        SendAnalyticEvent(AdAnalyticEvents.AD_INT_SHOW_CLICK.ToString());
    }

    //Invoked when the interstitial ad closed and the user goes back to the application screen.
    void InterstitialAdClosedEvent()
    {
        SendAnalyticEvent(AdAnalyticEvents.AD_INT_SHOW_CLOSE.ToString());
    }
    
    //Invoked when the Interstitial Ad Unit has opened. This is the impression indication. 
    void InterstitialAdOpenedEvent()
    {
        SendAnalyticEvent(AdAnalyticEvents.AD_INT_SHOW_OPEN.ToString());
    }

    #endregion Interstisal Ad Event Callback Methods

    private void HandleInterstitialAdResultCallback(AdStatus status)
    {
        // Without subscribers the result is only sent to analytics by the calling handler.
        if (OnInterstitialAdResult != null)
        {
           OnInterstitialAdResult(status);
        }
    }

    IEnumerator WaitForInterstitialRequest()
    {
        // Stops any running request loop and clears its guard so the fresh loop started after the
        // wait is not rejected as already requesting.
        interstitialRequesting = false;
        if (requestInterstitialAdRoutine != null)
        {
            StopCoroutine(requestInterstitialAdRoutine);
            requestInterstitialAdRoutine = null;
        }
        // Scaled time is used here, so a timeScale of zero holds off the next request cycle.
        yield return new WaitForSeconds(5);
        interstitialCountDownStart = Time.unscaledTime;
        requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine());
    }

    private IEnumerator RequestInterstitialAdRoutine(int intervalIndex = 0)
    {
        // A second start while a loop runs only logs; the message depends on whether this
        // component is active and enabled.
        if (isInterstitialEnabled && !interstitialRequesting)
        {
            interstitialRequesting = true;
            int requestCount = 1;

            // Clamps the starting index, so the timeout restart with index 2 uses the last
            // interval when fewer than three are set.
            if (intervalIndex >= interstitialAdWaitIntervals.Length)
            {
                intervalIndex = interstitialAdWaitIntervals.Length - 1;
            }
            interstitialAdRequestResult = AdRequestResult.NONE; 
            while (true)
            {
                // Offline time is polled each second and does not count toward the interval that
                // follows.
                while (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    yield return wfs1sec;
                }
                // With intervals {5, 10, 30}, requests go out after 5, 10, 30, 30 seconds and so
                // on until one fills.
                yield return new WaitForSeconds(interstitialAdWaitIntervals[intervalIndex]);
                RequestInterstitialAd();
                requestCount++;
                intervalIndex++;
                if (intervalIndex >= interstitialAdWaitIntervals.Length)
                {
                    intervalIndex = interstitialAdWaitIntervals.Length - 1;
                }
                // Waits for the ready or load-failed callback; if neither ever arrives, the loop
                // stays here until stopped by a restart or show.
                yield return new WaitUntil(() => interstitialAdRequestResult != AdRequestResult.NONE);
                // Only a filled result ends the loop; no-fill and errors fall through to the next,
                // longer interval.
                if (interstitialAdRequestResult == AdRequestResult.FILLED)
                {
                    waitUntilInterstitialAdTimeOut = StartCoroutine(WaitUntilInterstitialAdTimeOut());
                    break;
                }
            }
            interstitialRequesting = false;
        }
        else if (isActiveAndEnabled)
        {
            Debug.Log("Interstitial already requesting");
        }
        else
        {
            Debug.Log("Interstitial ad disabled");
        }
    }
    IEnumerator WaitUntilInterstitialAdTimeOut()
    {
        // Real time, so a paused game cannot keep an expired ad ready forever; after 240 s the ad
        // is treated as stale.
        yield return new WaitForSecondsRealtime(INT_AD_TIMEOUT_SEC);
        SendAnalyticEvent(AdAnalyticEvents.AD_INT_TIMEOUT.ToString());
        // The previous loop has already cleared its guard, so this starts a new loop at index 2 of
        // the intervals.
        requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine(2));
    }

    private void SendAnalyticEvent(string eventId)
    {
        // One failing sender skips those after it but never lets the exception escape into an ad
        // callback.
        try
        {
            AnalyticManager.SendEvent(eventId);
            AnalyticManager.SendFirebaseEvent(eventId);
            AnalyticManager.SendFacebookEvent(eventId);
        }
        catch (Exception e)
        {
            Debug.Log("Send Analytic exception - AdManager");
        }
    }
}
