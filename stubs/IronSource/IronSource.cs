// Stand-in for the ironSource ads SDK's agent (init, interstitials, rewarded video), printing each call and answering through the engine loop.
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    static readonly IronSource s_Agent = new IronSource();
    public static IronSource Agent { get { return s_Agent; } }

    public void init(string appKey, params string[] adUnits)
    {
        IronSourceStandIn.Print("init " + appKey + " " + string.Join(",", adUnits));
        foreach (var unit in adUnits)
        {
            if (IronSourceStandIn.initialized.Add(unit) && unit == IronSourceAdUnits.REWARDED_VIDEO)
            {
                SdkLoop.Later(IronSourceStandIn.LoadRewarded, 2);
            }
        }
    }

    public void shouldTrackNetworkState(bool track)
    {
        // Only prints in this stub; in the SDK, turning this on lets rewarded availability follow
        // network changes, while here reachability is checked only when an ad loads.
        IronSourceStandIn.Print("shouldTrackNetworkState " + track);
    }

    public void reportAppStarted()
    {
        IronSourceStandIn.Print("reportAppStarted");
    }

    public void onApplicationPause(bool isPaused)
    {
        // Only prints here, whereas the SDK passes the pause state on to its native layer.
        IronSourceStandIn.Print("onApplicationPause " + isPaused);
    }

    public bool isRewardedVideoAvailable()
    {
        return IronSourceStandIn.rewardedAvailable;
    }

    public void showRewardedVideo(string placementName = null)
    {
        IronSourceStandIn.Print("showRewardedVideo " + placementName);
        if (!IronSourceStandIn.rewardedAvailable)
        {
            SdkLoop.Later(() => IronSourceEvents.RaiseRewardedShowFailed(new IronSourceError(509, "No ads to show")));
            return;
        }
        IronSourceStandIn.rewardedAvailable = false;
        // The reward is always one "Virtual Item" here; the SDK reports the reward set up for the
        // placement.
        var placement = new IronSourcePlacement(placementName ?? "DefaultRewardedVideo", "Virtual Item", 1);
        IronSourceStandIn.Shows.Add(new IronSourceStandIn.Show(IronSourceAdUnits.REWARDED_VIDEO, placement.getPlacementName()));
        SdkLoop.Later(IronSourceEvents.RaiseRewardedOpened, 1);
        SdkLoop.Later(IronSourceEvents.RaiseRewardedStarted, 2);
        SdkLoop.Later(IronSourceEvents.RaiseRewardedEnded, 3);
        // Here the reward always comes one frame before the close, while the SDK may send those
        // two events in either order.
        SdkLoop.Later(() => IronSourceEvents.RaiseRewarded(placement), 4);
        SdkLoop.Later(IronSourceEvents.RaiseRewardedClosed, 5);
        SdkLoop.Later(IronSourceStandIn.LoadRewarded, 6);
    }

    public void loadInterstitial()
    {
        IronSourceStandIn.Print("loadInterstitial");
        SdkLoop.Later(() =>
        {
            if (!IronSourceStandIn.initialized.Contains(IronSourceAdUnits.INTERSTITIAL))
            {
                IronSourceEvents.RaiseInterstitialLoadFailed(new IronSourceError(508, "Init not called"));
            }
            else if (IronSourceStandIn.HasFill)
            {
                IronSourceStandIn.interstitialReady = true;
                IronSourceEvents.RaiseInterstitialReady();
            }
            else
            {
                IronSourceEvents.RaiseInterstitialLoadFailed(new IronSourceError(510, "No Fill"));
            }
        }, 2);
    }

    public bool isInterstitialReady()
    {
        return IronSourceStandIn.interstitialReady;
    }

    public void showInterstitial(string placementName = null)
    {
        IronSourceStandIn.Print("showInterstitial " + placementName);
        if (!IronSourceStandIn.interstitialReady)
        {
            SdkLoop.Later(() => IronSourceEvents.RaiseInterstitialShowFailed(new IronSourceError(509, "No ads to show")));
            return;
        }
        IronSourceStandIn.interstitialReady = false;
        IronSourceStandIn.Shows.Add(new IronSourceStandIn.Show(IronSourceAdUnits.INTERSTITIAL, placementName ?? "DefaultInterstitial"));
        SdkLoop.Later(IronSourceEvents.RaiseInterstitialOpened, 1);
        SdkLoop.Later(IronSourceEvents.RaiseInterstitialShowSucceeded, 2);
        SdkLoop.Later(IronSourceEvents.RaiseInterstitialClosed, 3);
    }
}

public static class IronSourceAdUnits
{
    public static string REWARDED_VIDEO { get { return "rewardedvideo"; } }
    public static string INTERSTITIAL { get { return "interstitial"; } }
}

public class IronSourceError
{
    readonly int code;
    readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getErrorCode()
    {
        return code;
    }

    public override string ToString()
    {
        return code + " : " + description;
    }
}

public class IronSourcePlacement
{
    readonly string placementName;
    readonly string rewardName;
    readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public string getPlacementName()
    {
        return placementName;
    }

    public override string ToString()
    {
        return placementName + " : " + rewardName + " : " + rewardAmount;
    }
}

public static class IronSourceStandIn
{
    public struct Show
    {
        public string AdUnit;
        public string Placement;

        public Show(string adUnit, string placement)
        {
            AdUnit = adUnit;
            Placement = placement;
            System.Console.WriteLine("[Ads] " + adUnit + " shown (" + placement + ")");
        }
    }

    public static bool Fill = true;
    public static readonly List<Show> Shows = new List<Show>();
    internal static readonly HashSet<string> initialized = new HashSet<string>();
    internal static bool rewardedAvailable, interstitialReady;

    static IronSourceStandIn()
    {
        Engine.Resetting += () =>
        {
            Fill = true;
            Shows.Clear();
            initialized.Clear();
            rewardedAvailable = interstitialReady = false;
        };
    }

    internal static bool HasFill
    {
        get { return Fill && Application.internetReachability != NetworkReachability.NotReachable; }
    }

    internal static void Print(string call)
    {
        System.Console.WriteLine("[Ads] " + call.TrimEnd());
    }

    internal static void LoadRewarded()
    {
        rewardedAvailable = HasFill;
        IronSourceEvents.RaiseRewardedAvailability(rewardedAvailable);
    }
}
