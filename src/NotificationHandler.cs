/*
 * Starts OneSignal push notifications with a configured app id and Google project number.
 * Notifications that arrive while the app is focused are not displayed. Opening the app from a
 * notification is reported as an analytics event through the callback given to the init builder.
 * The static extraMessage is cleared on every Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationHandler : MonoBehaviour
{
    readonly string ONESIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";
    readonly string GOOGLE_PROJECT_NUMBER = "YOUR_GOOGLE_PROJECT_NUMBER";

    static string extraMessage;
    static OneSignal.NotificationOpened notificationOpenedHandler;

    void Start()
    {
        extraMessage = null;

        OneSignal.StartInit(ONESIGNAL_APP_ID, GOOGLE_PROJECT_NUMBER)
              .HandleNotificationOpened(HandleNotificationOpened)
              .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
              .EndInit();
    }

    // Gets called when a notification is received.
    private static void HandleNotificationReceived(OSNotification notification)
    {
        // The body text is logged and kept in the static extraMessage. additionalData may be null,
        // and it is serialized with MiniJSON only for logging.
        OSNotificationPayload payload = notification.payload;
        string message = payload.body;

        print("GameControllerExample:HandleNotificationReceived: " + message);
        print("displayType: " + notification.displayType);

        extraMessage = "Notification received with text: " + message;

        Dictionary<string, object> additionalData = payload.additionalData;

        if (additionalData == null)
        {
            Debug.Log("[HandleNotificationReceived] Additional Data == null");
        }
        else
        {
            Debug.Log("[HandleNotificationReceived] message " + message + ", additionalData: " + OneSignalPush.MiniJSON.Json.Serialize(additionalData));
        }
    }

    /// <summary>
    /// The result's contents are not read; one fixed event name goes to all three analytics
    /// backends.
    /// </summary>
    public static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        AnalyticManager.SendEvent("ApplicationOpenedWithNotification");
        AnalyticManager.SendFirebaseEvent("ApplicationOpenedWithNotification");
        AnalyticManager.SendFacebookEvent("ApplicationOpenedWithNotification");
    }
}
