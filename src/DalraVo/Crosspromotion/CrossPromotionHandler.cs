/*
 * Fetches a cross-promotion ad from a backend, caches its image and reports clicks on it. Awake
 * sets up the singleton, checks the key and secret, builds the shared request metadata and asks
 * for the advertising id. From then on, every session-count change from Utils calls RequestAd,
 * which restarts DataFromServer. That coroutine posts an encrypted request, decrypts a FILL
 * answer, loads the campaign image from PlayerPrefs or the network, stores a CrossPromotionResult
 * and raises OnCrossPromotionSuccess. ShowStorePage posts an encrypted CLICK action built from
 * that result and then opens the store URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using DalraVo.Security;
using CrossPromotionActionMeta = DalraVo.IAP.IAPValidationMeta;

namespace DalraVo.Crosspromotion
{
    public class CrossPromotionHandler : MonoBehaviour
    {
        #region SINGLETON
        private static CrossPromotionHandler instance;
        public static CrossPromotionHandler Instance
        {
            get { return instance; }
        }
        #endregion
        #region EVENTS
        internal delegate void CrossPromotionEvent(Texture2D resultTexture);
        internal static event CrossPromotionEvent OnCrossPromotionSuccess;
        /// <summary>
        /// Fires only when there is a subscriber and an ad is loaded. It marks the result as showed
        /// before passing the texture, so IsAdShowed is already true while listeners run.
        /// </summary>
        internal void CrossPromotionSuccess()
        {
            if (OnCrossPromotionSuccess != null && result != null)
            {
                result.showed = true;
                OnCrossPromotionSuccess(result.texture);
            }
        }
        #endregion
        #region CONSTANTS
        private const string SDK_VERSION = "1.0.1";
        private const string ROOT_URL = "https://cross.promo-backend.example";
        private const string API_URL = "https://cross.promo-backend.example/api/v1";
        private const string REQUEST_URL = "https://cross.promo-backend.example/api/v1/ad?api_key=";
        private const string ACTION_URL = "https://cross.promo-backend.example/api/v1/action?api_key=";

        /// <summary>
        /// The Unix epoch in UTC, used as the base for client timestamps in milliseconds.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        #endregion
        [SerializeField] public CrossPromotionConfig config;

        private static Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Seconds given to UnityWebRequest.timeout for both the ad request and the click post.
        /// </summary>
        private static int requestTimeout = 5;

        private string API_KEY = string.Empty;
        private string API_SECRET = string.Empty;

        /// <summary>
        /// The loaded ad, where null means none. It is cleared in Initialize, on disable and at the
        /// start of each request, and is set only once a FILL response's image has arrived.
        /// </summary>
        private static CrossPromotionResult result;
        /// <summary>
        /// Stays null until the advertising-id callback runs. DataFromServer waits for it to become
        /// non-null.
        /// </summary>
        private static string advertisingId = null;
        /// <summary>
        /// One metadata object shared by requestAction and clickAction. SetValues and
        /// advertising-id updates therefore appear in every later request and click payload.
        /// </summary>
        private static CrossPromotionActionMeta commonMeta;
        private static CrossPromotionRequestAction requestAction;
        private static CrossPromotionClickAction clickAction;
        private static string runtimePlatform;
        /// <summary>
        /// Blocks a second click coroutine while one is running. It is reset at the end of
        /// SendClickRoutine and by RequestAd.
        /// </summary>
        private bool clickSending = false;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // Destroy is deferred, so the duplicate returns here rather than re-running
                // Initialize over the shared static state.
                Destroy(gameObject);
                return;
            }

            // Static fields keep their values across scene loads, so the id is reset here to make
            // requests wait for this instance's callback.
            advertisingId = null;
            headers["Content-Type"] = "application/json";
            // Must be set before Initialize, because commonMeta copies it when it is constructed.
            runtimePlatform = Application.platform.ToString();
            // Initialize throws on a bad key or secret, which ends Awake before the advertising id
            // is requested. advertisingId then stays null, and DataFromServer waits on it.
            Initialize();

            // A platform without advertising ids never calls back, so the id is set empty at once.
            if (!Application.RequestAdvertisingIdentifierAsync(HandleAdvertisingIdentifierCallback))
            {
                HandleAdvertisingIdentifierCallback(null, false, string.Empty);
            }
        }

        private void OnEnable()
        {
            // Every session-count change starts a fresh ad request while this component is
            // enabled.
            Utils.OnSessionCountChanged += Handle_OnSessionCountChanged;
        }

        private void OnDisable()
        {
            Utils.OnSessionCountChanged -= Handle_OnSessionCountChanged;
            // A disabled handler reports no ad loaded and no ad showed.
            result = null;
        }

        private void Handle_OnSessionCountChanged()
        {
            RequestAd();
        }

        private void Initialize()
        {
            result = null;

            API_KEY = config.API_KEY;
            API_SECRET = config.API_SECRET;
            // The key and the secret must each be exactly 32 characters long. The secret is also
            // the AES key for every payload sent and received.
            if (string.IsNullOrEmpty(API_KEY) || API_KEY.Length != 32)
                throw new Exception("Crosspromo - Check your api key");
            if (string.IsNullOrEmpty(API_SECRET) || API_SECRET.Length != 32)
                throw new Exception("Crosspromo - Check your api secret");

            // The advertising id and connection type start empty and the session id starts at 0.
            // The advertising-id callback and SetValues fill them in later.
            commonMeta = new CrossPromotionActionMeta(SystemInfo.deviceUniqueIdentifier, runtimePlatform, string.Empty,
                                                      Application.identifier, 0, SDK_VERSION, SystemInfo.operatingSystem, SystemInfo.deviceModel,
                                                      string.Empty, Application.version, config.BUILD, Application.unityVersion, GetUTCTimeAsMilliseconds());
            // The empty request id, strategy and campaign values are placeholders that
            // SendClickRoutine overwrites on each click.
            clickAction = new CrossPromotionClickAction("CLICK", commonMeta, new CrossPromotionActionData(string.Empty,
                                                        new CrossPromotionActionStrategy(string.Empty, string.Empty), new CrossPromotionActionCampaign(string.Empty, string.Empty)));
            // Every ad request uses the fixed placement "CENTER_LEFT".
            requestAction = new CrossPromotionRequestAction("REQUEST", commonMeta, new CrossPromotionActionPlacement("CENTER_LEFT"));
        }

        private void HandleAdvertisingIdentifierCallback(string advertisingID, bool trackingEnabled, string errorMsg)
        {
            // A null id is turned into an empty string so that the non-null waits in
            // DataFromServer still finish when no id is available.
            advertisingId = advertisingID;
            if (advertisingId == null)
                advertisingId = string.Empty;
            commonMeta.advertising_id = advertisingId;
        }

        #region REQUEST AD
        /// <summary>
        /// Stops every coroutine on this component, including a click still in flight, so
        /// clickSending is cleared by hand for later clicks.
        /// </summary>
        private void RequestAd()
        {
            // Clearing the result first makes IsAdLoaded return false until the new request's
            // image arrives.
            result = null;
            StopAllCoroutines();
            clickSending = false;
            StartCoroutine(DataFromServer(requestTimeout));
        }

        public bool IsAdLoaded()
        {
            return result != null;
        }

        public bool IsAdShowed()
        {
            if (result != null)
            {
                return result.showed;
            }
            return false;
        }

        public Texture2D GetAdTexture()
        {
            if (result != null)
            {
                // Fetching the texture counts as showing the ad, just as raising the success event
                // does.
                result.showed = true;
                return result.texture;
            }
            return null;
        }

        private IEnumerator DataFromServer(int timeOut)
        {
            #region check advertisingID
            if (advertisingId == null)
            {
                // WaitUntil checks its condition once per frame, so the request is put off rather
                // than failed.
                yield return new WaitUntil(() => advertisingId != null);
            }
            #endregion

            #region check internet connectivity
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Waits for any connection. Once it continues, GetConnetionType reports "carrier"
                // or "wifi".
                yield return new WaitUntil(() => Application.internetReachability != NetworkReachability.NotReachable);
            }
            #endregion

            result = null;
            // Refreshes the session id, connection type and timestamp on the shared metadata.
            // requestAction holds the same object, so the JSON below includes the new values.
            commonMeta.SetValues(Utils.instance.SessionCount, GetConnetionType(), GetUTCTimeAsMilliseconds());
            var data = JsonUtility.ToJson(requestAction, true);
            // The body has the form {"data":"<ciphertext>"}. It is built by concatenation without
            // escaping, so it relies on the encrypted string having no quote or backslash
            // characters.
            var dataString = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(data, API_SECRET) + "\"}";
            var dataBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
            var request = new UnityWebRequest(REQUEST_URL + API_KEY, "POST");
            request.uploadHandler = new UploadHandlerRaw(dataBytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = timeOut;

            yield return request.Send();
            // Only a 200 response is read as ad data.
            if (request.responseCode == 200)
            {

                bool isFill = false;
                CrossPromotionResponse response = null;

                var decryptedData = string.Empty;
                try
                {
                    // The response body is itself a {"data": ciphertext} wrapper. It is unwrapped,
                    // decrypted with the secret and read as a CrossPromotionResponse. A failure in
                    // any step is logged and leaves response null.
                    decryptedData = DalraVoSecurity.DecryptStringAES(JsonUtility.FromJson<Data>(request.downloadHandler.text).data, API_SECRET);
                    response = JsonUtility.FromJson<CrossPromotionResponse>(decryptedData);
                    // The comparison is case-sensitive. If status is missing, Equals throws after
                    // response is already set, so the answer is handled as a no-fill.
                    isFill = response.status.Equals("FILL");
                }
                catch (Exception e)
                {
                    Debug.Log(string.Format("cross - response parse error : {0}", e.Message));
                }

                if (response != null)
                {
                    if (isFill)
                    {
                        CrossPromotionFillResponse fillResponse = null;
                        try
                        {
                            // The same decrypted JSON is parsed again as the fill type to get the
                            // campaign and project fields.
                            fillResponse = JsonUtility.FromJson<CrossPromotionFillResponse>(decryptedData);
                        }
                        catch (Exception e)
                        {
                            Debug.Log(string.Format("cross success - response parse error : {0}", e.Message));
                        }

                        if (fillResponse != null)
                        {
                            // Waits for the image. The result is stored and the success event
                            // fired only when a texture comes back, so a failed image leaves no ad
                            // loaded.
                            yield return StartCoroutine(DownloadImageOrLoadFromCache(fillResponse.campaign.image_url, fillResponse.campaign.id, fillResponse.campaign.version, (texture) =>
                              {
                                  if (texture != null)
                                  {
                                      // A new ad always starts as not yet showed.
                                      result = new CrossPromotionResult(fillResponse, texture, false);
                                      CrossPromotionSuccess();
                                  }
                              }));
                        }
                    }
                    else
                    {
                        result = null;
                    }
                }

            }
            else if (request.responseCode >= 400)
            {
                try
                {
                    var response = JsonUtility.FromJson<CrossPromotionErrorResponse>(request.downloadHandler.text);
                }
                catch (Exception e)
                {
                    Debug.Log(string.Format("cross error - response parse error : {0}", e.Message));
                }
            }
            else
            {
                // Any other status, such as a 2xx other than 200 or a 3xx, is only logged. The
                // error text is logged when the body is empty.
                Debug.Log(string.Format("unknown response -> code : {0} - text : {1}", request.responseCode,
                    string.IsNullOrEmpty(request.downloadHandler.text) ? request.error : request.downloadHandler.text));
            }
            request.Dispose();
        }

        private IEnumerator DownloadImageOrLoadFromCache(string url, string campaingId, string campaignVersion, Action<Texture2D> callback)
        {
            // A placeholder texture. LoadImage resizes it to the dimensions of the decoded image.
            Texture2D texture = new Texture2D(2, 2);
            // Builds the cache key from campaign id, image file name and version. For example,
            // campaign "42", an image URL ending "banner.png" and version "3" give "42-banner-3".
            string filename = string.Format("{0}-{1}-{2}", campaingId, Path.GetFileNameWithoutExtension(url), campaignVersion);

            // A cached image is stored in PlayerPrefs as a base64 PNG under that key.
            if (PlayerPrefs.HasKey(filename))
            {
                texture.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(filename)));
                yield return new WaitUntil(() => texture != null);
                callback(texture);
            }
            else
            {
                var www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    if (www.texture != null)
                    {
                        texture = www.texture;
                        // The image is re-encoded as PNG before caching. A new campaign version or
                        // image name makes a new key, and older entries are never removed here.
                        PlayerPrefs.SetString(filename, Convert.ToBase64String(texture.EncodeToPNG()));
                        callback(texture);
                    }
                    else
                    {
                        Debug.Log(www.error);
                        // A null callback tells DataFromServer that no ad should be stored.
                        callback(null);
                    }
                }
                else
                {
                    Debug.Log(www.error);
                    callback(null);
                }
            }

        }
        #endregion

        #region SHOW STORE PAGE
        public void ShowStorePage()
        {
            if (result != null)
            {
                // Uses the store URL of the loaded ad. Without a loaded ad, nothing happens.
                StartCoroutine(SendClickRoutine(result.response.project.store_url, requestTimeout));
            }
        }

        private IEnumerator SendClickRoutine(string url, int timeOut)
        {
            // A click made while another is being sent is dropped.
            if (!clickSending)
            {
                clickSending = true;
                var errorOccured = false;
                // Copies the request id and the campaign and strategy id and version from the
                // loaded result into the reusable click action. If any part is missing, an
                // exception is thrown and the click is abandoned without opening the store.
                try
                {
                    commonMeta.SetValues(Utils.instance.SessionCount, GetConnetionType(), GetUTCTimeAsMilliseconds());
                    clickAction.data.req_id = result.response.req_id;
                    clickAction.data.campaign.SetData(result.response.campaign.id, result.response.campaign.version);
                    clickAction.data.strategy.SetData(result.response.strategy.id, result.response.strategy.version);
                    errorOccured = false;
                }
                catch (Exception e)
                {
                    errorOccured = true;
                    Debug.Log("crosspromo onClick error : " + e.Message);
                }
                if (!errorOccured)
                {
                    var data = JsonUtility.ToJson(clickAction, true);
                    var dataString = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(data, API_SECRET) + "\"}";
                    var dataBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
                    var request = new UnityWebRequest(ACTION_URL + API_KEY, "POST");
                    request.uploadHandler = new UploadHandlerRaw(dataBytes);
                    request.downloadHandler = new DownloadHandlerBuffer();
                    request.SetRequestHeader("Content-Type", "application/json");
                    request.timeout = timeOut;

                    yield return request.Send();
                    if (request.responseCode == 200)
                    {
                        try
                        {
                            // The reply is only parsed, so a failure shows up in the log. The
                            // store opens whatever status code comes back.
                            var response = JsonUtility.FromJson<CrossPromotionResponse>(DalraVoSecurity.DecryptStringAES(JsonUtility.FromJson<Data>(request.downloadHandler.text).data, API_SECRET));
                        }
                        catch (Exception e)
                        {
                            Debug.Log(string.Format("crosspromo click error : {0}", e.Message));
                        }
                    }
                    request.Dispose();
                    if (url != null)
                        Application.OpenURL(url);
                }
                // Reached on both the success path and the error path, so later clicks are allowed
                // again.
                clickSending = false;
            }
        }
        #endregion

        #region UTILS
        private string GetConnetionType()
        {
            // Maps reachability to the strings sent in metadata. NotReachable and any other value
            // both give "none".
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return "carrier";
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return "wifi";
                case NetworkReachability.NotReachable:
                    return "none";
                default:
                    return "none";
            }
        }

        private Int64 GetUTCTimeAsMilliseconds()
        {
            // Milliseconds since the Unix epoch in UTC. For example, 1.5 seconds after the epoch
            // gives 1500.
            return (Int64)DateTime.Now.ToUniversalTime().Subtract(UnixEpoch).TotalMilliseconds;
        }
        #endregion
    }
}
