// Stand-in for the Facebook SDK for Unity: init, app activation, app events and purchases printed (events also recorded), the app link from a setting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
        string Ref { get; }
        IDictionary<string, object> Extras { get; }
    }

    sealed class AppLinkResult : IAppLinkResult
    {
        public string Url { get; set; }
        public string TargetUrl { get; set; }
        public string Ref { get; set; }
        public IDictionary<string, object> Extras { get; set; } = new Dictionary<string, object>();
        public string Error { get; set; }
        public string RawResult { get; set; }

        public static AppLinkResult For(string url)
        {
            return new AppLinkResult { Url = url, TargetUrl = url, RawResult = url == null ? "{}" : "{\"url\":\"" + url + "\"}" };
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Console.WriteLine("[Facebook] Init");
            SdkLoop.Later(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            }, 2);
        }

        public static void ActivateApp()
        {
            FacebookStandIn.Record("ActivateApp", "fb_mobile_activate_app", null, null);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            FacebookStandIn.Record("LogAppEvent", logEvent, valueToSum, parameters);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            var p = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            p["fb_currency"] = currency ?? "USD";
            FacebookStandIn.Record("LogPurchase", "fb_mobile_purchase", logPurchase, p);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            string url = FacebookStandIn.AppLink;
            Console.WriteLine("[Facebook] GetAppLink answers " + (url ?? "no link"));
            SdkLoop.Later(() => callback?.Invoke(AppLinkResult.For(url)));
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                Console.WriteLine("[Facebook] FetchDeferredAppLinkData answers no link");
                // Always answers with no url, whatever FacebookStandIn.AppLink holds, where the
                // real SDK asks Facebook for a deferred link.
                SdkLoop.Later(() => callback?.Invoke(AppLinkResult.For(null)));
            }
        }
    }

    public static class FacebookStandIn
    {
        public class LoggedEvent
        {
            public string Name;
            public Dictionary<string, object> Parameters;
        }

        public static string AppLink;
        public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

        static FacebookStandIn()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                AppLink = null;
                Events.Clear();
                FB.IsInitialized = false;
            };
        }

        internal static void Record(string call, string name, float? value, Dictionary<string, object> parameters)
        {
            var p = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            Console.WriteLine("[Facebook] " + call + " " + name + (value == null ? "" : " " + value) + string.Concat(p.Select(kv => " " + kv.Key + "=" + kv.Value)));
            Events.Add(new LoggedEvent { Name = name, Parameters = p });
        }
    }
}
