// Stand-in for Unity IAP (UnityEngine.Purchasing) as src/Purchaser.cs calls it: a store that lists the
// configured products (available, no price text) and answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        UserCancelled,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    // Store-specific ids of one product: { id, store name } pairs.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private Dictionary<string, string> dictIdByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                dictIdByStore[store] = id;
        }

        internal string GetId(string store)
        {
            string id;
            return dictIdByStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return dictIdByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> listProduct = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored in this stub, and each call returns a fresh, empty
        /// builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            string store = (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer) ? AppleAppStore.Name : GooglePlay.Name;
            string storeSpecificId = storeIDs != null ? storeIDs.GetId(store) : null;
            listProduct.Add(new ProductDefinition(id, storeSpecificId ?? id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// This stays empty in this stub, unlike Unity IAP, where the store fills in the product's
        /// localized price.
        /// </summary>
        public string localizedPriceString { get; private set; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; } = new ProductMetadata();
        /// <summary>
        /// This is always true here, while in Unity IAP it reflects whether the store offered the
        /// product.
        /// </summary>
        public bool availableToPurchase { get; private set; } = true;
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        private List<Product> listProduct = new List<Product>();

        internal ProductCollection(List<ProductDefinition> listDefinition)
        {
            foreach (ProductDefinition definition in listDefinition)
                listProduct.Add(new Product(definition));
        }

        public Product WithID(string id)
        {
            return listProduct.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    // Test switch: only test code sets it. When true, a purchase is answered "paid" with a receipt,
    // which Purchaser still has to get past CrossPlatformValidator (which refuses every receipt).
    public static class StoreStandIn
    {
        public static bool bAnswerPaid = false;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// This calls OnInitialized at once, inside this call, with every configured product. Unity
        /// IAP initializes asynchronously and answers the listener later, possibly through
        /// OnInitializeFailed, which this stub never calls.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StoreController(listener, builder), new ExtensionProvider());
        }
    }

    internal class StoreController : IStoreController
    {
        private IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StoreController(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            products = new ProductCollection(builder.listProduct);
        }

        public void InitiatePurchase(Product product)
        {
            // Unless the switch is set, every purchase fails at once with UserCancelled, without
            // asking any store as Unity IAP does.
            if (!StoreStandIn.bAnswerPaid)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                return;
            }

            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") +
                "\",\"ProductID\":\"" + product.definition.storeSpecificId + "\",\"Payload\":\"\"}";
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            IStoreExtension extension = new AppleExtensions();
            return extension is T ? (T)extension : default(T);
        }
    }

    // Nothing was ever bought here, so a restore finishes at once with nothing restored.
    internal class AppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
