// Stand-in for the OneSignal push SDK (StartInit builder, opened-notification handler); the host delivers opened notifications.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class UnityBuilder
    {
        internal string appID;
        internal NotificationOpened opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            opened = inNotificationOpenedDelegate;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            // The option is ignored here; the SDK uses it to choose how a notification that
            // arrives while the app is in focus is shown.
            return this;
        }

        public void EndInit()
        {
            OneSignalStandIn.Init(this);
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID };
    }
}

public class OSNotification
{
    public enum DisplayType
    {
        Notification,
        InAppAlert,
        None
    }

    public DisplayType displayType;
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public static class OneSignalStandIn
{
    public static bool Initialized;
    static OneSignal.NotificationOpened s_Opened;
    static readonly List<OSNotificationOpenedResult> s_Waiting = new List<OSNotificationOpenedResult>();

    static OneSignalStandIn()
    {
        UnityEngine.Engine.Resetting += () =>
        {
            Initialized = false;
            s_Opened = null;
            s_Waiting.Clear();
        };
    }

    internal static void Init(OneSignal.UnityBuilder b)
    {
        Initialized = true;
        s_Opened = b.opened;
        System.Console.WriteLine("[OneSignal] initialised for " + b.appID);
        var waiting = s_Waiting.ToArray();
        s_Waiting.Clear();
        foreach (var r in waiting)
        {
            Deliver(r);
        }
    }

    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        // The body is always empty here, whereas the SDK fills it with the notification's message.
        var payload = new OSNotificationPayload { body = "", additionalData = additionalData };
        var result = new OSNotificationOpenedResult { notification = new OSNotification { payload = payload } };
        if (Initialized)
        {
            Deliver(result);
        }
        else
        {
            s_Waiting.Add(result);
        }
    }

    static void Deliver(OSNotificationOpenedResult result)
    {
        if (s_Opened != null)
        {
            s_Opened(result);
        }
    }
}
