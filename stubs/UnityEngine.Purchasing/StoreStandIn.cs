// Stand-in for the app store behind Unity IAP: answers unpaid unless a test's own code calls SetPaying(true).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        public class Purchase
        {
            public string ProductId;
            public bool Paid;
            public PurchaseFailureReason? Failure;
            public string TransactionID;
            public string Receipt;
            public PurchaseProcessingResult? Result;
            public bool Confirmed;
        }

        public static readonly List<Purchase> Purchases = new List<Purchase>();
        static bool s_Paying;
        static int s_Transactions;
        static readonly Dictionary<string, string> s_Owned = new Dictionary<string, string>();
        static readonly HashSet<string> s_Unconfirmed = new HashSet<string>();

        static StoreStandIn()
        {
            Engine.Resetting += () =>
            {
                s_Paying = false;
                s_Transactions = 0;
                s_Owned.Clear();
                s_Unconfirmed.Clear();
                Purchases.Clear();
            };
        }

        public static void SetPaying(bool paying)
        {
            s_Paying = paying;
        }

        internal static void Initialize(IStoreListener listener, List<ProductDefinition> defs)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                SdkLoop.Later(() => Initialize(listener, defs), 25);
                return;
            }
            if (defs.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new Product[defs.Count];
            for (int i = 0; i < defs.Count; i++)
            {
                var d = defs[i];
                // Every product gets the same fixed price, $0.99 in USD, where a real store gives
                // each product its own localized price.
                products[i] = new Product(d, new ProductMetadata("$0.99", "USD", 0.99m)) { availableToPurchase = true };
                Restore(products[i]);
            }
            var controller = new Controller(listener, new ProductCollection(products));
            listener.OnInitialized(controller, controller);
            foreach (var p in products)
            {
                if (s_Unconfirmed.Contains(p.definition.id))
                {
                    controller.Deliver(p, true);
                }
            }
        }

        static bool Restore(Product product)
        {
            string receipt;
            if (!s_Owned.TryGetValue(product.definition.id, out receipt))
            {
                return false;
            }
            product.receipt = receipt;
            product.transactionID = JSONNode.Parse(receipt)["TransactionID"].Value;
            return true;
        }

        static string MakeReceipt(Product product, string transactionId)
        {
            var data = new JSONObject();
            data["orderId"] = transactionId;
            data["packageName"] = Application.identifier;
            data["productId"] = product.definition.storeSpecificId;
            data["purchaseTime"] = new JSONNumber(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            data["purchaseState"] = new JSONNumber(0);
            data["purchaseToken"] = "standin-token-" + transactionId;
            string json = data.ToString();
            var payload = new JSONObject();
            payload["json"] = json;
            // The signature is a SHA-256 hash of the JSON, not one made with Google Play's signing
            // key.
            payload["signature"] = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
            var receipt = new JSONObject();
            receipt["Store"] = "GooglePlay";
            receipt["TransactionID"] = transactionId;
            receipt["Payload"] = payload.ToString();
            return receipt.ToString();
        }

        sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            bool busy;

            public ProductCollection products { get; }

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T t ? t : default(T);
            }

            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("[Store] InitiatePurchase " + (product == null ? "of an unknown product" : product.definition.id));
                if (product == null)
                {
                    return;
                }
                if (busy || products.WithID(product.definition.id) != product || !product.availableToPurchase)
                {
                    var reason = busy ? PurchaseFailureReason.ExistingPurchasePending : PurchaseFailureReason.ProductUnavailable;
                    SdkLoop.Later(() => Fail(product, reason));
                    return;
                }
                busy = true;
                SdkLoop.Later(() =>
                {
                    busy = false;
                    if (!s_Paying)
                    {
                        Fail(product, PurchaseFailureReason.UserCancelled);
                    }
                    else if (product.definition.type == ProductType.NonConsumable && s_Owned.ContainsKey(product.definition.id))
                    {
                        Fail(product, PurchaseFailureReason.DuplicateTransaction);
                    }
                    else
                    {
                        // Transaction IDs come from a counter rather than from Google Play, so
                        // they restart at 0001 after each engine reset.
                        string tid = "GPA.STANDIN-" + (++s_Transactions).ToString("D4");
                        product.transactionID = tid;
                        product.receipt = MakeReceipt(product, tid);
                        if (product.definition.type != ProductType.Consumable)
                        {
                            s_Owned[product.definition.id] = product.receipt;
                        }
                        Deliver(product, false);
                    }
                }, 3);
            }

            void Fail(Product product, PurchaseFailureReason reason)
            {
                Purchases.Add(new Purchase { ProductId = product.definition.id, Failure = reason });
                Console.WriteLine("[Store] purchase of " + product.definition.id + " failed: " + reason);
                listener.OnPurchaseFailed(product, reason);
            }

            internal void Deliver(Product product, bool restored)
            {
                var record = new Purchase { ProductId = product.definition.id, Paid = true, TransactionID = product.transactionID, Receipt = product.receipt };
                Purchases.Add(record);
                Console.WriteLine("[Store] purchase of " + product.definition.id + (restored ? " restored: " : " paid: ") + product.transactionID);
                record.Result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                record.Confirmed = record.Result == PurchaseProcessingResult.Complete;
                if (!record.Confirmed)
                {
                    s_Unconfirmed.Add(product.definition.id);
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                Console.WriteLine("[Store] ConfirmPendingPurchase " + (product == null ? "of no product" : product.transactionID));
                var record = product == null ? null : Purchases.FindLast(p => p.Paid && p.TransactionID == product.transactionID);
                if (record != null)
                {
                    record.Confirmed = true;
                    s_Unconfirmed.Remove(record.ProductId);
                }
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Console.WriteLine("[Store] RestoreTransactions");
                // Restore always reports success and does not check network reachability, where
                // Unity IAP's callback gets false when a restore fails.
                SdkLoop.Later(() =>
                {
                    foreach (var product in products.all)
                    {
                        if (Restore(product))
                        {
                            Deliver(product, true);
                        }
                    }
                    if (callback != null)
                    {
                        callback(true);
                    }
                }, 2);
            }
        }
    }
}
