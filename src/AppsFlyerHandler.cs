/*
 * Keeps this object across scene loads and, on Start, gives AppsFlyer its key and app identifier,
 * then initializes it.
 */
using UnityEngine;


public class AppsFlyerHandler : MonoBehaviour
{
    private const string APPSFLYER_KEY = "YOUR_APPSFLYER_DEV_KEY";

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        AppsFlyer.setAppsFlyerKey(APPSFLYER_KEY);
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(APPSFLYER_KEY);
    }
}
