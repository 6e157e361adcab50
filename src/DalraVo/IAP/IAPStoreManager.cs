using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DalraVo.IAP
{
    /// <summary>
    /// Owns the purchase flow: initialises the store with productIds (non-consumables such as no
    /// ads), holds each bought product pending while IAPServerValidator checks its receipt, and
    /// hands the verdict to the IAPListener beside it.
    /// </summary>
    [RequireComponent(typeof(IAPListener))]
    public class IAPStoreManager : MonoBehaviour, IStoreListener
    {
        private static IAPStoreManager instance;

        public static IAPStoreManager Instance
        {
            get { return instance; }
        }

        public static event Action OnStoreInitialized;
        public static event Action OnStoreInitializeFailed;

        public string[] productIds;

        private IStoreController m_StoreController;
        private IExtensionProvider m_StoreExtensions;
        private IAPListener m_Listener;
        private bool m_IsNoAdsRestore;

        public IStoreController StoreController
        {
            get { return m_StoreController; }
        }

        // True from RestorePurchase until the next InitiatePurchase, so purchases that arrive in
        // between are restores rather than new sales.
        public bool IsNoAdsRestore
        {
            get { return m_IsNoAdsRestore; }
        }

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
            m_Listener = GetComponent<IAPListener>();
        }

        // Runs after every listener has subscribed in OnEnable.
        private void Start()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string productId in productIds)
            {
                builder.AddProduct(productId, ProductType.NonConsumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensions = extensions;
            OnStoreInitialized?.Invoke();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAPStoreManager.OnInitializeFailed: " + error);
            OnStoreInitializeFailed?.Invoke();
        }

        public bool HasProductInCatalog(string productId)
        {
            return Array.IndexOf(productIds, productId) >= 0;
        }

        public Product GetProduct(string productId)
        {
            return m_StoreController != null ? m_StoreController.products.WithID(productId) : null;
        }

        public bool IsProductAvailabletoPurchase(string productId)
        {
            Product product = GetProduct(productId);
            return product != null && product.availableToPurchase;
        }

        // IAPButton calls it whatever the store's state: until the store has initialised there is
        // nothing to buy.
        public void InitiatePurchase(string productId)
        {
            if (m_StoreController == null)
            {
                return;
            }
            m_IsNoAdsRestore = false;
            m_StoreController.InitiatePurchase(GetProduct(productId));
        }

        // Apple platforms only (IAPButton calls it there alone): the store re-delivers every owned
        // product through ProcessPurchase.
        public void RestorePurchase()
        {
            if (m_StoreExtensions == null)
            {
                return;
            }
            m_IsNoAdsRestore = true;
            m_StoreExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("IAPStoreManager.RestorePurchase: " + result));
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            StartCoroutine(IAPServerValidator.Instance.ValidateReceiptOnServer(e.purchasedProduct, HandleValidationResult));
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            m_Listener.HandlePurchaseFail(product, reason);
        }

        // A pending verdict leaves the purchase unconfirmed, so the store offers it again later.
        private void HandleValidationResult(IAPServerValidationResult result, Product product)
        {
            if (result == IAPServerValidationResult.PENDING)
            {
                m_Listener.HandlePurchasePending(product);
                return;
            }
            m_StoreController.ConfirmPendingPurchase(product);
            if (result == IAPServerValidationResult.VERIFIED)
            {
                m_Listener.HandlePurchaseValidated(product);
            }
            else
            {
                m_Listener.HandlePurchaseFail(product, PurchaseFailureReason.SignatureInvalid);
            }
        }
    }
}
