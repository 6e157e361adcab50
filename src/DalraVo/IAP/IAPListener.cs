/*
 * Turns store results into static events keyed by product id. The Handle methods log the product
 * and raise OnPurchaseCompleted, OnPurchaseFailed or OnPurchasePending. Each Send method checks
 * for subscribers first, so raising an event with none is a no-op.
 */
using DalraVo.IAP;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DalraVo.IAP
{
    public class IAPListener : MonoBehaviour
    {
        public delegate void PurchaseCompleted(string productId);
        public delegate void PurchaseFailed(string productId);
        public delegate void PurchasePending(string productId);

        public static event PurchaseCompleted OnPurchaseCompleted;
        private void SendPurchaseCompleted(string productId)
        {
            if (OnPurchaseCompleted != null)
            {
                OnPurchaseCompleted(productId);
            }
        }

        public static event PurchaseFailed OnPurchaseFailed;
        private void SendPurchaseFailed(string productId)
        {
            if (OnPurchaseFailed != null)
            {
                OnPurchaseFailed(productId);
            }
        }

        public static event PurchasePending OnPurchasePending;
        private void SendPurchasePending(string productId)
        {
            if (OnPurchasePending != null)
            {
                OnPurchasePending(productId);
            }
        }


        public void HandlePurchaseFail(Product product, PurchaseFailureReason reason)
        {
            // A failure with a null product is dropped, and no event is raised.
            if (product != null)
            {
                Debug.Log(string.Format("IAPListener.OnPurchaseFailed(Product {0}, PurchaseFailureReason {1})",
                    product.definition.id, reason));
                SendPurchaseFailed(product.definition.id);
            }
        }

        public void HandlePurchaseValidated(Product product)
        {
            // The product must not be null here, since definition is read from it directly.
            Debug.Log(string.Format("IAPListener.PurchaseValidated(Product {0})", product.definition.id));
            SendPurchaseCompleted(product.definition.id);
        }

        public void HandlePurchasePending(Product product)
        {
            Debug.Log(string.Format("IAPListener.PurchasePending(Product {0})", product.definition.id));
            SendPurchasePending(product.definition.id);
        }
    }
}
