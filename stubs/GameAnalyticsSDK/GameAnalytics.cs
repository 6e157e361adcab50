// Stand-in for the GameAnalytics SDK: prints and records initialisation, design and business events, and the custom dimensions.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            GameAnalyticsStandIn.Initialized = true;
            System.Console.WriteLine("[GameAnalytics] Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            System.Console.WriteLine("[GameAnalytics] NewDesignEvent " + eventName);
            GameAnalyticsStandIn.Record("Design", eventName, null);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            System.Console.WriteLine("[GameAnalytics] NewDesignEvent " + eventName + " " + eventValue);
            GameAnalyticsStandIn.Record("Design", eventName, eventValue);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            System.Console.WriteLine("[GameAnalytics] NewBusinessEvent " + itemType + ":" + itemId + " " + amount + " " + currency + " " + cartType);
            GameAnalyticsStandIn.Record("Business", itemType + ":" + itemId, amount, currency, cartType);
        }

        public static void SetCustomDimension01(string customDimension)
        {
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
            GameAnalyticsStandIn.CustomDimension03 = customDimension;
            System.Console.WriteLine("[GameAnalytics] SetCustomDimension03 " + customDimension);
        }
    }

    public static class GameAnalyticsStandIn
    {
        public class Event
        {
            public string Kind;
            public string Id;
            public float? Value;
            public string[] Extra;
            public string Dimension01, Dimension02, Dimension03;
            public bool BeforeInit;
        }

        public static bool Initialized;
        public static string CustomDimension01, CustomDimension02, CustomDimension03;
        public static readonly List<Event> Events = new List<Event>();

        static GameAnalyticsStandIn()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                Initialized = false;
                CustomDimension01 = CustomDimension02 = CustomDimension03 = null;
                Events.Clear();
            };
        }

        internal static void Record(string kind, string id, float? value, params string[] extra)
        {
            Events.Add(new Event
            {
                Kind = kind,
                Id = id,
                Value = value,
                Extra = extra,
                Dimension01 = CustomDimension01,
                Dimension02 = CustomDimension02,
                Dimension03 = CustomDimension03,
                BeforeInit = !Initialized
            });
        }
    }
}
