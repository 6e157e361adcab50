/*
 * Posts a purchase receipt to a validation server and reports VERIFIED, FAILED or PENDING through
 * a callback. Awake makes the first instance the singleton and runs Initialize. Initialize reads
 * the key, timeout and build number from the settings asset, builds the metadata and asks for the
 * advertising id. ValidateReceiptOnServer runs as a coroutine: it waits for that id and for
 * connectivity, sends the metadata and receipt AES-encrypted with the security key, and reads a
 * plain JSON reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using DalraVo.Security;

namespace DalraVo.IAP
{
    public class IAPServerValidator : MonoBehaviour
    {
        #region SINGLETON
        private static IAPServerValidator instance;
        public static IAPServerValidator Instance
        {
            get { return instance; }
        }
        #endregion

        #region CONSTANTS
        private const string SDK_VERSION = "1.0";
        private readonly string ROOT_URL = "https://store.promo-backend.example" + "/api/v1";
        #endregion

        /// <summary>
        /// Must be assigned before Awake, because Initialize reads it without a null check.
        /// </summary>
        [SerializeField] public IAPServerValidatorSettings validatorSettings;

        private Dictionary<string, string> headers = new Dictionary<string, string>();
        private IAPValidationMeta validationMeta;
        /// <summary>
        /// Stays null until the advertising-id callback runs. ValidateReceiptOnServer waits until
        /// it is non-null.
        /// </summary>
        private string advertisingId = null;
        private int requestTimeout = 5;
        private readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private string runtimePlatform;
        private string securityKey;


        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
            Initialize();
        }

        private void Initialize()
        {
            advertisingId = null;
            // Add throws on a repeated key, so Initialize can run only once per instance.
            headers.Add("Content-Type", "application/json");
            runtimePlatform = Application.platform.ToString();
            runtimePlatform = RuntimePlatform.Android.ToString();
            securityKey = validatorSettings.securityKey;
            // The timeout is in seconds and is applied to UnityWebRequest.timeout.
            requestTimeout = validatorSettings.requestTimeOut;
            // The advertising id and connection type start empty and the session id starts at 0.
            // The callback and SetValues fill them in later.
            validationMeta = new IAPValidationMeta(SystemInfo.deviceUniqueIdentifier, runtimePlatform, string.Empty,
                                                           Application.identifier, 0, SDK_VERSION, SystemInfo.operatingSystem,
                                                           SystemInfo.deviceModel, string.Empty, Application.version, validatorSettings.buildNumber,
                                                           Application.unityVersion, GetUTCTimeAsMilliseconds());
            Action<string, bool, string> callBack = HandleAdvertisingIdentifierCallback;
            Application.RequestAdvertisingIdentifierAsync(delegate (string advertisingID, bool trackingEnabled, string errorMsg)
            {
                callBack(advertisingID, trackingEnabled, errorMsg);
            });
        }

        internal IEnumerator ValidateReceiptOnServer(Product product, Action<IAPServerValidationResult, Product> resultCallback)
        {
            #region check advertisingID
            if (advertisingId == null)
            {
                yield return new WaitUntil(() => advertisingId != null);
            }
            #endregion

            #region check internet connectivity
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return new WaitUntil(() => Application.internetReachability != NetworkReachability.NotReachable);
            }
            #endregion

            // Refreshes the session id, connection type and timestamp just before sending.
            validationMeta.SetValues(Utils.instance.SessionCount, GetConnetionType(), GetUTCTimeAsMilliseconds());
            // Product.receipt is sent as given, together with the current metadata.
            var data = JsonUtility.ToJson(new ValidationRequestData(validationMeta, product.receipt));
            // Same {"data":"<ciphertext>"} envelope as the cross-promotion requests, built by
            // concatenation without escaping.
            var dataString = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(data, securityKey) + "\"}";
            var dataBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
            var validateRequest = new UnityWebRequest(ROOT_URL + "/validation/receipt", "POST");
            validateRequest.uploadHandler = new UploadHandlerRaw(dataBytes);
            validateRequest.downloadHandler = new DownloadHandlerBuffer();
            validateRequest.SetRequestHeader("Content-Type", "application/json");
            validateRequest.timeout = requestTimeout;

            yield return validateRequest.Send();
            // A 200 counts as verified only when the body's state is 0. Any other state invokes no
            // callback.
            if (validateRequest.responseCode == ValidationResponseCode.SUCCESS)
            {
                try
                {
                    // The reply body is parsed as plain JSON and is not decrypted.
                    var response = JsonUtility.FromJson<ValidateResponseData>(validateRequest.downloadHandler.text);
                    if (response.state == 0)
                        resultCallback.Invoke(IAPServerValidationResult.VERIFIED, product);
                }
                catch(Exception)
                {
                    // A 200 with a body that cannot be parsed is reported as pending.
                    resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
                }
            }
            else if(validateRequest.responseCode == ValidationResponseCode.SYSTEM_ERROR)
            {
                // A responseCode of 0 is reported as pending.
                resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
            }
            else
            {
                try
                {
                    // For any other HTTP code, the status field in the body decides the result.
                    // Only 400 and 404 give FAILED. For example, a 403 reply whose body status is
                    // 498 gives PENDING, and so does a body that cannot be parsed.
                    var response = JsonUtility.FromJson<ValidateResponseData>(validateRequest.downloadHandler.text);
                    if (response.status == ValidationResponseCode.INTERNAL_SERVER_ERROR)
                    {
                        resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
                    }
                    else if(response.status == ValidationResponseCode.PRODUCT_MISMATCH_ERROR || response.status == ValidationResponseCode.TOKEN_NOT_FOUND_ERROR)
                    {
                        resultCallback.Invoke(IAPServerValidationResult.FAILED, product);
                    }
                    else if(response.status == ValidationResponseCode.INVALID_TOKEN_ERROR)
                    {
                        resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
                    }
                    else if(response.status == ValidationResponseCode.TIMEOUT)
                    {
                        resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
                    }
                    else if(response.status == ValidationResponseCode.CONFIG_NOT_FOUND)
                    {
                        resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
                    }
                    else
                    {
                        resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
                    }
                }
                catch (Exception)
                {
                    resultCallback.Invoke(IAPServerValidationResult.PENDING, product);
                }
            }
        }

        private void HandleAdvertisingIdentifierCallback(string advertisingID, bool trackingEnabled, string errorMsg)
        {
            advertisingId = advertisingID;
            // A null id becomes an empty string so the wait in ValidateReceiptOnServer ends even
            // when no id is available.
            if (advertisingId == null)
                advertisingId = string.Empty;
            validationMeta.advertising_id = advertisingId;
        }

        private Int64 GetUTCTimeAsMilliseconds()
        {
            // Milliseconds since the Unix epoch in UTC. For example, 2 seconds after the epoch
            // gives 2000.
            return (Int64)DateTime.Now.ToUniversalTime().Subtract(UnixEpoch).TotalMilliseconds;
        }

        private string GetConnetionType()
        {
            // NotReachable and any unlisted reachability value both map to "none".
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
    }
}
