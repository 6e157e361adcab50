// Stand-in for the ironSource SDK's static ad events, raised by the stand-in agent on later frames.
using System;

public static class IronSourceEvents
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    /// <summary>
    /// Never raised by this stub, unlike the SDK, which fires it when the user taps an
    /// interstitial.
    /// </summary>
    public static event Action onInterstitialAdClickedEvent;

    static IronSourceEvents()
    {
        UnityEngine.Engine.Resetting += Clear;
    }

    internal static void RaiseRewardedAvailability(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }
    internal static void RaiseRewardedOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void RaiseRewardedStarted() { onRewardedVideoAdStartedEvent?.Invoke(); }
    internal static void RaiseRewardedEnded() { onRewardedVideoAdEndedEvent?.Invoke(); }
    internal static void RaiseRewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
    internal static void RaiseRewardedClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
    internal static void RaiseRewardedShowFailed(IronSourceError error) { onRewardedVideoAdShowFailedEvent?.Invoke(error); }
    internal static void RaiseInterstitialReady() { onInterstitialAdReadyEvent?.Invoke(); }
    internal static void RaiseInterstitialLoadFailed(IronSourceError error) { onInterstitialAdLoadFailedEvent?.Invoke(error); }
    internal static void RaiseInterstitialShowSucceeded() { onInterstitialAdShowSucceededEvent?.Invoke(); }
    internal static void RaiseInterstitialShowFailed(IronSourceError error) { onInterstitialAdShowFailedEvent?.Invoke(error); }
    internal static void RaiseInterstitialOpened() { onInterstitialAdOpenedEvent?.Invoke(); }
    internal static void RaiseInterstitialClosed() { onInterstitialAdClosedEvent?.Invoke(); }

    static void Clear()
    {
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdOpenedEvent = onRewardedVideoAdStartedEvent = onRewardedVideoAdEndedEvent = onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = onInterstitialAdLoadFailedEvent = onInterstitialAdShowFailedEvent = null;
        onInterstitialAdReadyEvent = onInterstitialAdShowSucceededEvent = onInterstitialAdOpenedEvent = null;
        onInterstitialAdClosedEvent = onInterstitialAdClickedEvent = null;
    }
}
