/*
 * Serializable data types for receipt validation. IAPValidationMeta is the device and app metadata
 * sent with each request, and ValidationRequestData pairs it with a receipt. ValidateResponseData
 * holds the parsed reply, and ValidationResponseCode names the values the validator compares
 * against. The cross-promotion handler also uses IAPValidationMeta, under an alias, as its action
 * metadata.
 */
using DalraVo.IAP;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DalraVo.IAP
{
    #region REQUEST-RESPONSE
    /// <summary>
    /// The fields use snake case because JsonUtility writes public field names directly as JSON
    /// keys.
    /// </summary>
    [System.Serializable]
    internal class IAPValidationMeta
    {
        public string udid;
        public string platform;
        public string advertising_id;
        public string bundle_id;
        public int session_id;
        public string sdk_version;
        public string os_version;
        public string device;
        public string connection_type;
        public string app_version;
        public int app_build;
        public string engine_version;
        public long client_ts;

        public IAPValidationMeta(string udid, string platform, string advertising_id, string bundle_id, int session_id, string sdk_version, string os_version, string device, string connection_type, string app_version, int app_build, string engine_version, long client_ts)
        {
            this.udid = udid;
            this.platform = platform;
            this.advertising_id = advertising_id;
            this.bundle_id = bundle_id;
            this.session_id = session_id;
            this.sdk_version = sdk_version;
            this.os_version = os_version;
            this.device = device;
            this.connection_type = connection_type;
            this.app_version = app_version;
            this.app_build = app_build;
            this.engine_version = engine_version;
            this.client_ts = client_ts;
        }

        /// <summary>
        /// Refreshes only the per-request fields. The identity fields set in the constructor keep
        /// their values.
        /// </summary>
        public void SetValues(int session_id, string connection_type, long client_ts)
        {
            this.session_id = session_id;
            this.connection_type = connection_type;
            this.client_ts = client_ts;
        }
    }

    [System.Serializable]
    internal struct ValidationRequestData
    {
        public IAPValidationMeta meta;
        public string receipt;

        public ValidationRequestData(IAPValidationMeta meta, string receipt)
        {
            this.meta = meta;
            this.receipt = receipt;
        }
    }

    [System.Serializable]
    internal struct ValidateResponseData
    {
        public string code;
        /// <summary>
        /// Compared against ValidationResponseCode values when the HTTP status is not 200. A 200
        /// reply is decided by state instead.
        /// </summary>
        public int status;
        public string message;
        public int state;

        public ValidateResponseData(string code, int status, string message, int state)
        {
            this.code = code;
            this.status = status;
            this.message = message;
            this.state = state;
        }
    }

    internal static class ValidationResponseCode
    {
        /// <summary>
        /// Has no initializer, so its value is 0. The validator treats a responseCode of 0 as
        /// pending.
        /// </summary>
        public static readonly int SYSTEM_ERROR;
        public static readonly int SUCCESS = 200;
        public static readonly int PRODUCT_MISMATCH_ERROR = 400;
        public static readonly int TOKEN_NOT_FOUND_ERROR = 404;
        public static readonly int TIMEOUT = 408;
        public static readonly int INVALID_TOKEN_ERROR = 498;
        public static readonly int INTERNAL_SERVER_ERROR = 500;
        /// <summary>
        /// 1001 and 1002 are outside the HTTP status range, so they can only be matched against the
        /// status field in a response body.
        /// </summary>
        public static readonly int CONFIG_NOT_FOUND = 1001;
        public static readonly int UNKNOWN = 1002;
    }
    #endregion
}
