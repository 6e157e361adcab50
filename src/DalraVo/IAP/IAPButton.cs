/*
 * Connects a UI button to the store manager. In Start, a Purchase button is set to call
 * InitiatePurchase for productId when clicked, and a Restore button is set to call
 * RestorePurchase. CheckProductAvailability shows or hides the button through its CanvasGroup. It
 * shows it only when IAPStoreManager exists and the product is both in its catalog and
 * purchasable.
 */
using DalraVo.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace DalraVo.IAP
{
    /// <summary>
    /// Purchase buttons buy productId. Restore buttons hide their own GameObject in Start off
    /// Apple platforms.
    /// </summary>
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(CanvasGroup))]
    public class IAPButton : MonoBehaviour
    {

        /// <summary>
        /// Hidden from the default inspector. It must be set for purchase buttons, but an empty
        /// value is only logged in Start, not blocked.
        /// </summary>
        [HideInInspector]
        public string productId;

        [Tooltip("The type of this button, can be either a purchase or a restore button")]
        public ButtonType buttonType;

        /// <summary>
        /// RequireComponent makes sure the components exist on the GameObject, not that these
        /// references are assigned. Start skips the listener when button is unassigned.
        /// </summary>
        public Button button;
        public CanvasGroup canvasGroup;

        public enum ButtonType
        {
            Purchase,
            Restore,
        }

        // Apple platforms, the only ones where restores are forwarded and the restore button shows.
        public static bool IsRestorePlatform
        {
            get
            {
                return Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.OSXPlayer ||
                    Application.platform == RuntimePlatform.tvOS;
            }
        }

        protected void Start()
        {
            // Listeners are added once, in Start, depending on the type chosen in the inspector.
            if (buttonType == ButtonType.Purchase)
            {
                if (button)
                {
                    button.onClick.AddListener(this.PurchaseProduct);
                }

                if (string.IsNullOrEmpty(productId))
                {
                    Debug.LogError("IAPButton productId is empty");
                }
            }
            else if (buttonType == ButtonType.Restore)
            {
                if (button)
                {
                    button.onClick.AddListener(this.Restore);
                }

                // Restore is forwarded on Apple platforms alone, so elsewhere deactivating the
                // GameObject hides the button entirely. It does not come back through ShowButton,
                // which only changes the CanvasGroup.
                if (!IsRestorePlatform)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void ShowButton()
        {
            // Alpha, interactable and raycast blocking together hide or show the button while
            // leaving the GameObject active, so its scripts keep running.
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        public void HideButton()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        // Inform the user if an IAP is not available
        public virtual void CheckProductAvailability()
        {
            // Hidden when no store manager exists.
            if (IAPStoreManager.Instance == null)
            {
                Debug.LogWarning("Store Manager couldn't find");
                HideButton();
                return;
            }

            // One warning covers both the missing-product case and the not-purchasable case.
            if (!IAPStoreManager.Instance.HasProductInCatalog(productId) || !IAPStoreManager.Instance.IsProductAvailabletoPurchase(productId))
            {
                Debug.LogWarning("The product catalog has no product with the ID \"" + productId + "\"");
                HideButton();
            }
            else
            {
                ShowButton();
            }
        }

        protected void PurchaseProduct()
        {
            // Does nothing for restore buttons, even if called directly.
            if (buttonType == ButtonType.Purchase)
            {
                Debug.Log("IAPButton.PurchaseProduct() with product ID: " + productId);
                IAPStoreManager.Instance.InitiatePurchase(productId);
            }
        }

        protected void Restore()
        {
            if (buttonType == ButtonType.Restore)
            {
                // Checked again at click time. On other platforms, Start has normally already
                // deactivated the button.
                if (IsRestorePlatform)
                {
                    IAPStoreManager.Instance.RestorePurchase();
                }
                else
                {
                    Debug.LogWarning(Application.platform.ToString() + " is not a supported platform for the Codeless IAP restore button");
                }
            }
        }
    }
}
