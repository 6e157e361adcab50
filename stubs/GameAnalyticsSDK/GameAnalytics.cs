// Stand-in for the GameAnalytics SDK: prints initialisation, design and business events and the custom dimensions; records the events and the kill and score dimensions.
using System.Collections.Generic;
using System.Linq;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            System.Console.WriteLine("[GameAnalytics] Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            GameAnalyticsStandIn.Record("NewDesignEvent", eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            GameAnalyticsStandIn.Record("NewDesignEvent", eventName, eventValue.ToString());
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            GameAnalyticsStandIn.Record("NewBusinessEvent", itemType + ":" + itemId, amount.ToString(), currency, cartType);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            // Any value is stored and printed here, while the real GameAnalytics SDK ignores a
            // custom dimension value that is not listed in its settings.
            GameAnalyticsStandIn.CustomDimension01 = customDimension;
            System.Console.WriteLine("[GameAnalytics] SetCustomDimension01 " + customDimension);
        }

        public static void SetCustomDimension02(string customDimension)
        {
            GameAnalyticsStandIn.CustomDimension02 = customDimension;
            System.Console.WriteLine("[GameAnalytics] SetCustomDimension02 " + customDimension);
        }

        public static void SetCustomDimension03(string customDimension)
        {
            System.Console.WriteLine("[GameAnalytics] SetCustomDimension03 " + customDimension);
        }
    }

    public static class GameAnalyticsStandIn
    {
        public class Event
        {
            public string Id;
        }

        public static string CustomDimension01, CustomDimension02;
        public static readonly List<Event> Events = new List<Event>();

        static GameAnalyticsStandIn()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                CustomDimension01 = CustomDimension02 = null;
                Events.Clear();
            };
        }

        internal static void Record(string call, string id, params string[] extra)
        {
            System.Console.WriteLine("[GameAnalytics] " + call + " " + string.Join(" ", extra.Prepend(id)));
            Events.Add(new Event { Id = id });
        }
    }
}
