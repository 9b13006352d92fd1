// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the products asked for, where every purchase fails as unpaid unless a test sets the next one paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    /// <summary>
    /// Apple's store extension: restoring finds nothing here, as nothing was ever really bought.
    /// </summary>
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
                instance = new StandardPurchasingModule();
            return instance;
        }
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public sealed class ProductMetadata
    {
        internal ProductMetadata(string price)
        {
            localizedPriceString = price;
        }

        public string localizedPriceString { get; private set; }
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public sealed class ProductCollection
    {
        private readonly List<Product> list;

        internal ProductCollection(List<Product> list)
        {
            this.list = list;
        }

        public Product[] all { get { return list.ToArray(); } }

        public Product WithID(string id)
        {
            return list.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Any(p => p.id == id))
                products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The price the store shows for a product id; an id not listed costs "$0.99".
        /// </summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        private static bool nextPurchasePaid;
        private static int transactions;

        /// <summary>
        /// Test hook: the next InitiatePurchase (only that one) is paid and reaches ProcessPurchase.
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
            List<Product> products = builder.products
                .Select(d => new Product(d, new ProductMetadata(Prices.TryGetValue(d.id, out string price) ? price : "$0.99")))
                .ToList();
            Controller controller = new Controller(listener, new ProductCollection(products));
            NextFrame(() =>
            {
                if (products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Debug.Log("[IAP] store ready with " + products.Count + " products");
                listener.OnInitialized(controller, new Extensions());
            });
        }

        private static void NextFrame(Action action)
        {
            Action handler = null;
            handler = () =>
            {
                Engine.OnFrame -= handler;
                action();
            };
            Engine.OnFrame += handler;
        }

        private sealed class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                NextFrame(() => callback(true));
            }
        }

        private sealed class Controller : IStoreController
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection collection;

            public Controller(IStoreListener listener, ProductCollection collection)
            {
                this.listener = listener;
                this.collection = collection;
            }

            public ProductCollection products { get { return collection; } }

            public void InitiatePurchase(string productId)
            {
                Product product = collection.WithID(productId);
                if (product != null)
                {
                    InitiatePurchase(product);
                    return;
                }
                nextPurchasePaid = false;
                Product unknown = new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata(""));
                NextFrame(() =>
                {
                    Debug.Log("[IAP] purchase failed: unknown product " + productId);
                    listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable);
                });
            }

            /// <summary>
            /// The store answers on the next frame: declined, unless the purchase was set paid.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                bool paid = nextPurchasePaid;
                nextPurchasePaid = false;
                if (product == null)
                {
                    Debug.Log("[IAP] purchase failed: unknown product");
                    return;
                }
                NextFrame(() =>
                {
                    if (!paid)
                    {
                        Debug.Log("[IAP] purchase of " + product.definition.id + " failed: payment declined");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    transactions++;
                    product.transactionID = "standin-transaction-" + transactions;
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                    Debug.Log("[IAP] purchase of " + product.definition.id + " paid");
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
            }
        }
    }
}
