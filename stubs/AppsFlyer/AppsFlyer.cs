// Stand-in for the AppsFlyer attribution SDK (its static AppsFlyer class): records the keys and the start.
public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        AppsFlyerStandIn.DevKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        AppsFlyerStandIn.AppId = appleAppId;
    }

    public static void init(string devKey)
    {
        AppsFlyerStandIn.InitKey = devKey;
        AppsFlyerStandIn.Started = true;
        System.Console.WriteLine("[AppsFlyer] started for " + AppsFlyerStandIn.AppId);
    }
}

public static class AppsFlyerStandIn
{
    public static string DevKey, AppId, InitKey;
    public static bool Started;

    static AppsFlyerStandIn()
    {
        UnityEngine.Engine.Resetting += () =>
        {
            DevKey = AppId = InitKey = null;
            Started = false;
        };
    }
}
