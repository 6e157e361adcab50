/*
 * A settings asset that holds the validator's encryption key, the build number sent in metadata,
 * and the request timeout in seconds.
 */
using UnityEngine;

namespace DalraVo.IAP
{
    [System.Serializable]
    public class IAPServerValidatorSettings : ScriptableObject
    {
        public string securityKey;
        public int buildNumber;
        public int requestTimeOut;
    }
}
