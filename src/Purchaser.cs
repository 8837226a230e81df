/*
 * Wraps Unity IAP for one non-consumable product. Init registers it and starts initialization with
 * this object as listener; OnInitialized keeps the controller, without which BuyProduct answers 0
 * at once. Otherwise BuyProduct holds the callback and starts the purchase, and the store's answer
 * reaches the callback through Answer at most once. Only one callback is held, so a second
 * purchase started before an answer replaces the first.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    /// <summary>
    /// The store, through Unity IAP. Init sets up the remove-ads product; BuyProduct calls back 1 with
    /// the product when the store confirms the purchase, 0 when it declines or isn't set up yet.
    /// </summary>
    public class Purchaser : MonoBehaviourSingleton<Purchaser>, IStoreListener
    {
        public const string kProductIDTestProduct = "noads1";

        private IStoreController storeController;
        private System.Action<int, Product> buyCallback;

        public void Init()
        {
            if (storeController != null) { return; }
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(kProductIDTestProduct, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyProduct(string productId, System.Action<int, Product> callback)
        {
            // With no controller the product is null, and the callback gets null as its product
            // too.
            Product product = storeController == null ? null : storeController.products.WithID(productId);
            if (product == null || !product.availableToPurchase)
            {
                Debug.Log("BuyProduct: the store is not ready for " + productId);
                callback(0, product);
                return;
            }
            buyCallback = callback;
            storeController.InitiatePurchase(product);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Answer(1, args.purchasedProduct);
            // Complete tells the store that the purchase is finished here.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("OnPurchaseFailed " + product + " " + failureReason);
            Answer(0, product);
        }

        private void Answer(int result, Product product)
        {
            // Clearing before the call lets the callback start another purchase without its new
            // callback being wiped.
            System.Action<int, Product> callback = buyCallback;
            buyCallback = null;
            if (callback != null)
            {
                callback(result, product);
            }
        }
    }
}
