/*
 * Initializes the Facebook SDK and, once it is ready, reports app activation and requests both the
 * current and the deferred app link. An analytics event is sent whenever a link URL comes back.
 * This runs in Awake and again each time the app resumes. The initCalled flag keeps a resume from
 * starting a second FB.Init while one is still running.
 */
using Facebook.Unity;
using UnityEngine;
using TMPro;

using UnityEngine.UI;


public class FacebookAnalytic : MonoBehaviour
{
    bool initCalled = false;

    void Awake()
    {
        if (FB.IsInitialized)
        {
            ActivateFacebook();
        }
        else
        {
            initCalled = true;
            FB.Init(() =>
            {
                ActivateFacebook();
                initCalled = false;
            });
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app is resuming.
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                ActivateFacebook();
            }
            else
            if (!initCalled)
            {
                initCalled = true;
                FB.Init(() =>
                {
                    ActivateFacebook();
                    initCalled = false;
                });
            }
        }
    }

    void ActivateFacebook()
    {
        FB.ActivateApp();
        FB.GetAppLink(GetAppLinkCallback);
        FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
    }

    /// <summary>
    /// Deferred link data reports a link that was opened before the app was installed. The event
    /// goes only to the three analytics backends, and only when a URL is present.
    /// </summary>
    private void DeepLinkCallback(IAppLinkResult result)
    {
        if (!string.IsNullOrEmpty(result.Url))
        {
            AnalyticManager.SendEvent("FromDeepLink");
            AnalyticManager.SendFirebaseEvent("FromDeepLink");
            AnalyticManager.SendFacebookEvent("FromDeepLink");
        }
    }


    private void GetAppLinkCallback(IAppLinkResult result)
    {
        if (!string.IsNullOrEmpty(result.Url))
        {
            AnalyticManager.SendEvent("GetLinkCallback");
            AnalyticManager.SendFirebaseEvent("GetLinkCallback");
            AnalyticManager.SendFacebookEvent("GetLinkCallback");
        }

    }
}
