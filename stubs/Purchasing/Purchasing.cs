// Stand-in for Unity IAP (UnityEngine.Purchasing), written from the API the game's store script
// (Purchaser) uses. It is a billing stand-in that answers UNPAID: products are listed at one
// catalogue price, every purchase fails with PaymentDeclined and a restore finds nothing. Only a
// test may mark a product as paid (UnityPurchasing.MarkPaidForTest).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined,
        Unknown
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode,
            decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored and each call returns a new empty builder, whereas in
        /// Unity IAP the module supplies the store implementation that the builder is configured
        /// for.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The stand-in's one catalogue price, shown for every product.</summary>
        public const string StandInPrice = "$0.99";

        private static readonly HashSet<string> paidForTest = new HashSet<string>();

        /// <summary>Lists the builder's products at once; nothing is ever paid outside tests.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Each product gets its id as title, an empty description and USD 0.99, whereas Unity
            // IAP fills this metadata from the store's catalogue.
            var products = builder.Definitions
                .Select(d => new Product(d, new ProductMetadata(StandInPrice, d.id, "", "USD", 0.99m)))
                .ToArray();
            var store = new StandInStore(listener, new ProductCollection(products));
            // OnInitialized is called before Initialize returns, whereas Unity IAP reports
            // initialization asynchronously, once the store has answered.
            listener.OnInitialized(store, store);
        }

        /// <summary>Test-only: the next purchases of this product go through as paid.</summary>
        public static void MarkPaidForTest(string productId)
        {
            paidForTest.Add(productId);
        }

        /// <summary>Test-only: forgets every paid mark.</summary>
        public static void ResetForTest()
        {
            paidForTest.Clear();
        }

        internal static bool IsPaidForTest(string productId)
        {
            return paidForTest.Contains(productId);
        }
    }

    /// <summary>The store controller and extensions handed to the listener.</summary>
    internal sealed class StandInStore : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions,
        IAppleExtensions
    {
        private readonly IStoreListener listener;

        public StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                Debug.Log("Billing stand-in: unknown product " + productId);
                listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            InitiatePurchase(product);
        }

        public void InitiatePurchase(Product product)
        {
            string id = product.definition.id;
            if (!UnityPurchasing.IsPaidForTest(id))
            {
                Debug.Log("Billing stand-in: " + id + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            Debug.Log("Billing stand-in: " + id + " paid (marked by a test)");
            product.hasReceipt = true;
            product.transactionID = "test-" + Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\"}";
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public void ConfirmPendingPurchase(Product product)
        {
            Debug.Log("Billing stand-in: confirmed " + product?.definition.id);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("Billing stand-in: restore finds no purchases");
            // The callback runs at once with true, before RestoreTransactions returns, whereas a
            // restore in Unity IAP reports back asynchronously after the store replies.
            callback?.Invoke(true);
        }
    }
}
