// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the products asked for, each at "$0.99", where every purchase fails as unpaid unless a test sets the next one paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Each store answer arrives through Engine.NextFrame, after the calling frame, and a purchase
    /// takes and clears the paid flag when it starts.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public sealed class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public sealed class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public sealed class ProductMetadata
    {
        public string localizedPriceString => "$0.99";
    }

    public sealed class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
    }

    public sealed class ProductCollection
    {
        internal List<Product> list = new List<Product>();

        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is dropped here, while Unity IAP keeps it in the product's
            // definition.
            products.list.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool nextPurchasePaid;

        /// <summary>
        /// Test hook: the next purchase (only that one) is paid and reaches ProcessPurchase.
        /// </summary>
        public static void SetNextPurchasePaid()
        {
            nextPurchasePaid = true;
        }

        /// <summary>
        /// Reports OnInitialized with the products asked for, on the next frame.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The extension provider passed is null, unlike Unity IAP, which gives the listener a
            // real one.
            Engine.NextFrame(() => listener.OnInitialized(new Controller { listener = listener, products = builder.products }, null));
        }

        private sealed class Controller : IStoreController
        {
            internal IStoreListener listener;

            public ProductCollection products { get; internal set; }

            /// <summary>
            /// The store answers on the next frame: declined, unless the purchase was set paid.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                bool paid = nextPurchasePaid;
                nextPurchasePaid = false;
                Engine.NextFrame(() =>
                {
                    Debug.Log("[IAP] purchase of " + productId + (paid ? " paid" : " failed: payment declined"));
                    if (paid)
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }
}
