// Stand-in for Unity IAP (UnityEngine.Purchasing; store not available here).
// Initialize answers at once with the configured products. Every purchase answers unpaid
// (OnPurchaseFailed, PaymentDeclined) unless a test sets UnityPurchasing.TestPayNext, which lets the
// next InitiatePurchase reach ProcessPurchase with a receipt (the receipt validator still refuses it).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Keeps the purchasing flow in one process: ConfigurationBuilder collects product definitions,
    /// one per id, and Initialize wraps each in a Product inside a LocalStore. That store is the
    /// controller and also its own Apple and Amazon extension. On each purchase it calls the
    /// listener back and records in UnityPurchasing's static lists the ids left Pending and the ids
    /// confirmed later.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored here, whereas in Unity IAP the builder takes its store
        /// configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Exists(p => p.id == id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    /// <summary>Shop texts: no store here, so the price is "-" and the rest empty.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "-";
        public string localizedTitle { get; } = "";
        public string localizedDescription { get; } = "";
        public string isoCurrencyCode { get; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, unlike Unity IAP, where a product the store does not offer is not
        /// available to purchase.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all => list.ToArray();
        public Product WithID(string id) => list.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IAmazonExtensions : IStoreExtension { string amazonUserId { get; } }

    public abstract class UnityPurchasing
    {
        /// <summary>Test-only: the next InitiatePurchase pays (goes to ProcessPurchase). Cleared by that call.</summary>
        public static bool TestPayNext;
        /// <summary>Product ids of purchases the game confirmed (ConfirmPendingPurchase), in order.</summary>
        public static readonly List<string> ConfirmedPurchases = new List<string>();
        /// <summary>Product ids left pending by ProcessPurchase and not yet confirmed.</summary>
        public static readonly List<string> PendingPurchases = new List<string>();

        // A fresh scene (EngineLoop.Reset) clears the switch and the records.
        static UnityPurchasing() { EngineLoop.OnReset += () => { TestPayNext = false; ConfirmedPurchases.Clear(); PendingPurchases.Clear(); }; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new LocalStore(listener);
            foreach (ProductDefinition d in builder.products) store.products.list.Add(new Product(d));
            listener.OnInitialized(store, store);
        }
    }

    class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions, IAmazonExtensions
    {
        readonly IStoreListener listener;
        int transactions;
        public LocalStore(IStoreListener listener) { this.listener = listener; }
        public ProductCollection products { get; } = new ProductCollection();
        /// <summary>
        /// Always empty here, unlike Unity IAP on the Amazon store, which gives the signed-in
        /// user's id.
        /// </summary>
        public string amazonUserId => "";

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
        public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true); // nothing to restore

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.TestPayNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            UnityPurchasing.TestPayNext = false;
            product.transactionID = "test-transaction-" + (++transactions);
            product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID
                + "\",\"Payload\":\"{\\\"json\\\":\\\"{}\\\",\\\"signature\\\":\\\"\\\"}\"}";
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                UnityPurchasing.PendingPurchases.Add(product.definition.id);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            UnityPurchasing.PendingPurchases.Remove(product.definition.id);
            UnityPurchasing.ConfirmedPurchases.Add(product.definition.id);
        }
    }
}
