// Stand-in for Unity IAP (not the store): products are set up on the next frame, and the store
// declines every purchase (unpaid) unless a test's own call to ApprovePurchases lets it pay.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public sealed class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public sealed class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true here; in Unity IAP it reflects what the store reports for the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        public override string ToString()
        {
            return definition.id;
        }
    }

    public sealed class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule
    {
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        internal static bool approve;

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }

        /// <summary>For tests only: whether the store takes the payment.</summary>
        public static void ApprovePurchases(bool approvePurchases)
        {
            approve = approvePurchases;
        }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is not stored here, so every product behaves alike whatever its type.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { listener = listener, products = builder.products };
            // Initialization never fails here: OnInitializeFailed is never called, whereas Unity
            // IAP calls it when purchasing is unavailable.
            EngineLoop.Later(() => listener.OnInitialized(store, store));
        }

        sealed class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product)
            {
                EngineLoop.Later(() =>
                {
                    if (StandardPurchasingModule.approve)
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }
}
