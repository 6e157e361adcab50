// Stand-in for the AppsFlyer attribution SDK (its static AppsFlyer class): prints the start with the app id it was given.
public static class AppsFlyer
{
    static string s_AppId;

    static AppsFlyer()
    {
        UnityEngine.Engine.Resetting += () => s_AppId = null;
    }

    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appleAppId)
    {
        s_AppId = appleAppId;
    }

    public static void init(string devKey)
    {
        System.Console.WriteLine("[AppsFlyer] started for " + s_AppId);
    }
}
