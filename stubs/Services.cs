// Stand-ins for the paid services: Unity IAP (UnityEngine.Purchasing) with the app store behind it,
// and Unity Ads (UnityEngine.Advertisements). The store answers unpaid: a purchase fails as
// declined unless a test's own call to Store.PayNextPurchase makes the next one pay. Its prices
// are the ones the host puts in Store.prices. A shown video finishes, unless a test's own call set
// Advertisement.nextResult.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal List<Product> all;
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal List<string> ids = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ids.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls OnInitialized before returning, whereas Unity IAP reports initialization later,
        /// once the store answers.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { listener = listener };
            store.products.all = builder.ids.Select(id => new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = id },
                metadata = new ProductMetadata { localizedPriceString = Store.prices.GetValueOrDefault(id, "") },
                availableToPurchase = Store.prices.ContainsKey(id)
            }).ToList();
            listener.OnInitialized(store, store);
        }
    }

    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static Dictionary<string, string> prices = new Dictionary<string, string>();
        static bool payNext;

        internal IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();

        // Only a test may call this.
        public static void PayNextPurchase() => payNext = true;

        internal static void Reset()
        {
            prices.Clear();
            payNext = false;
        }

        public void InitiatePurchase(Product product)
        {
            if (payNext)
            {
                payNext = false;
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        // Nothing was bought before, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult nextResult = ShowResult.Finished;
        public static bool isInitialized { get; private set; }

        /// <summary>
        /// The game id and test mode are ignored, and initialization completes at once. IsReady
        /// then holds for any placement, while Unity Ads waits for an ad to load.
        /// </summary>
        public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;
        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            // The result callback runs before Show returns, unlike Unity Ads, which calls it when
            // the ad closes. A show before Initialize fails.
            ShowResult result = isInitialized ? nextResult : ShowResult.Failed;
            nextResult = ShowResult.Finished;
            showOptions.resultCallback(result);
        }

        internal static void Reset()
        {
            isInitialized = false;
            nextResult = ShowResult.Finished;
        }
    }
}
