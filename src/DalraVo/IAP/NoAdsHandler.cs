/*
 * Keeps a persistent record of the remove-ads purchase state (none, purchased, pending or invalid)
 * and shows or hides the purchase button from it. The state is wrapped in a small serializable
 * object, turned into JSON, encrypted with DalraVoSecurity and stored under a PlayerPrefs key.
 * Every read decrypts and parses the record again. While the component is enabled, static events
 * from IAPListener and IAPStoreManager update the state, but only for the button's product id.
 * Every write refreshes the button, and it also restarts interstitials when the state has changed.
 */
using System;
using DalraVo.Security;
using UnityEngine;

namespace DalraVo.IAP
{
    public class NoAdsHandler : MonoBehaviour
    {
        #region Singleton

        /// <summary>
        /// The first Awake sets this; any later copy destroys its own GameObject.
        /// </summary>
        private static NoAdsHandler instance;

        public static NoAdsHandler Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion Singleton

        /// <summary>
        /// SetButtonVisibility shows the button for None and Invalid and hides it for Purchased and
        /// Pending, while CheckNoAdsRestore returns true only for None and Purchased.
        /// </summary>
        public enum NoAdsStatus
        {
            None,
            Purchased,
            Pending,
            Invalid
        }

        /// <summary>
        /// JsonUtility serializes the public fields of a [Serializable] class rather than a bare
        /// enum, so the status travels inside this wrapper.
        /// </summary>
        [Serializable]
        private class NoAdsData
        {
            public NoAdsStatus status;

            public NoAdsData(NoAdsStatus status)
            {
                this.status = status;
            }
        }

        private const string NOADS_STORE_KEY = "CGNAData";
        private const string NOADS_SECURITY_KEY = "REPLACE_WITH_NOADS_SECURITY_KEY";

        private bool isRestore;

        /// <summary>
        /// Its productId is the id that every purchase handler compares against, and Awake adds a
        /// click listener to it, so it must be assigned in the scene before Awake runs.
        /// </summary>
        public IAPButton NoAdsButton;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
            // On first launch this seeds None. GetNoAdsStatus already returns None for a missing
            // key, so the old and new values match and no interstitial restart happens; only the
            // button is shown.
            if (!PlayerPrefs.HasKey(NOADS_STORE_KEY))
            {
                SetNoAdsStatus(NoAdsStatus.None);
            }

            // A click logs analytics and then re-derives the button's visibility from the stored
            // status.
            NoAdsButton.button.onClick.AddListener(() =>
            {
                AnalyticManager.SendEvent(AnalyticManager.MainMenuNoAds);
                AnalyticManager.LogUI_ButtonEvent("MainMenu", "NoAds", null);
                SetButtonVisibility();
            });
        }

        private void OnEnable()
        {
            // These subscriptions are paired with the removals in OnDisable, so a disabled handler
            // stops receiving store and purchase events.
            IAPListener.OnPurchaseCompleted += IAPListener_OnPurchaseCompleted;
            IAPListener.OnPurchasePending += IAPListener_OnPurchasePending;
            IAPListener.OnPurchaseFailed += IAPListener_OnPurchaseFailed;

            IAPStoreManager.OnStoreInitialized += IAPStoreManager_OnStoreInitialized;
            IAPStoreManager.OnStoreInitializeFailed += IAPStoreManager_OnStoreInitializeFailed;
        }

        private void OnDisable()
        {
            IAPListener.OnPurchaseCompleted -= IAPListener_OnPurchaseCompleted;
            IAPListener.OnPurchasePending -= IAPListener_OnPurchasePending;
            IAPListener.OnPurchaseFailed -= IAPListener_OnPurchaseFailed;

            IAPStoreManager.OnStoreInitialized -= IAPStoreManager_OnStoreInitialized;
            IAPStoreManager.OnStoreInitializeFailed -= IAPStoreManager_OnStoreInitializeFailed;
        }

        private void IAPStoreManager_OnStoreInitialized()
        {
            SetButtonVisibility();
        }

        private void IAPStoreManager_OnStoreInitializeFailed()
        {
            // A failed store initialization hides the button whatever status is stored.
            NoAdsButton.HideButton();
        }

        private void IAPListener_OnPurchaseCompleted(string productId)
        {
            if (productId.Equals(NoAdsButton.productId))
            {
                SetNoAdsStatus(NoAdsStatus.Purchased);
                // The Purchased status is already written before these checks, so the purchase is
                // recorded even when the store or catalog lookup cannot be made.
                if (IAPStoreManager.Instance != null && IAPStoreManager.Instance.StoreController != null && IAPStoreManager.Instance.HasProductInCatalog(productId))
                {
                    var product = IAPStoreManager.Instance.GetProduct(productId);
                    if (!IAPStoreManager.Instance.IsNoAdsRestore)
                    {
                    }
                }
            }
        }

        private void IAPListener_OnPurchasePending(string productId)
        {
            // A Pending status is persisted, so the button stays hidden across restarts until a
            // completed or failed event overwrites it.
            if (productId.Equals(NoAdsButton.productId))
            {
                NoAdsButton.HideButton();
                SetNoAdsStatus(NoAdsStatus.Pending);
            }
        }

        private void IAPListener_OnPurchaseFailed(string productId)
        {
            if (productId.Equals(NoAdsButton.productId))
            {
                // Invalid brings the button back and makes CheckNoAdsRestore return false.
                SetNoAdsStatus(NoAdsStatus.Invalid);
            }
        }

        private void SetNoAdsStatus(NoAdsStatus status)
        {
            // The old value is read before the overwrite so a change can be detected. For example,
            // None to Purchased restarts interstitials, while None to None does not.
            var oldStatus = GetNoAdsStatus();
            NoAdsData data = new NoAdsData(status);
            PlayerPrefs.SetString(NOADS_STORE_KEY, DalraVoSecurity.EncryptStringAES(JsonUtility.ToJson(data), NOADS_SECURITY_KEY));
            // Saving right away writes the record to disk instead of leaving it for Unity's later
            // flush.
            PlayerPrefs.Save();

            if (oldStatus != status)
            {
                // AdManager.Instance must exist whenever the status actually changes.
                AdManager.Instance.RestartInterstitial();
            }

            SetButtonVisibility();
        }

        /// <summary>
        /// A decryption error or malformed JSON lands in the catch and reads as None, so an
        /// unreadable record shows the button again.
        /// </summary>
        private NoAdsStatus GetNoAdsStatus()
        {
            if (PlayerPrefs.HasKey(NOADS_STORE_KEY))
            {
                try
                {
                    string encryptedData = PlayerPrefs.GetString(NOADS_STORE_KEY);
                    string decryptedData = DalraVoSecurity.DecryptStringAES(encryptedData, NOADS_SECURITY_KEY);
                    var result = JsonUtility.FromJson<NoAdsData>(decryptedData).status;
                    return result;
                }
                catch (Exception)
                {
                    return NoAdsStatus.None;
                }
            }

            return NoAdsStatus.None;
        }

        /// <summary>
        /// Each call decrypts and parses the stored record again; nothing is cached.
        /// </summary>
        public bool IsNoAdsPurchased()
        {
            return GetNoAdsStatus() == NoAdsStatus.Purchased;
        }

        private void SetButtonVisibility()
        {
            var status = GetNoAdsStatus();
            switch (status)
            {
                case NoAdsStatus.None:
                case NoAdsStatus.Invalid:
                    {
                        NoAdsButton.ShowButton();
                        break;
                    }

                case NoAdsStatus.Purchased:
                case NoAdsStatus.Pending:
                    {
                        NoAdsButton.HideButton();
                        break;
                    }
            }
        }

        public bool CheckNoAdsRestore()
        {
            var status = GetNoAdsStatus();
            switch (status)
            {
                case NoAdsStatus.None:
                case NoAdsStatus.Purchased:
                    {
                        return true;
                    }
                case NoAdsStatus.Pending:
                case NoAdsStatus.Invalid:
                    {
                        return false;
                    }
            }
            // This is reached only for a value outside the four declared statuses.
            return false;
        }
    }
}
