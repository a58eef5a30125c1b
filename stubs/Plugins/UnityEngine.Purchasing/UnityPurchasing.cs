// Stand-in for Unity IAP's set-up (ConfigurationBuilder, StandardPurchasingModule, UnityPurchasing):
// a billing service, not rebuilt. Initialize answers at once; every purchase answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        private ConfigurationBuilder() { }

        /// <summary>
        /// The module argument is ignored and each call gives a new, empty builder, whereas Unity
        /// IAP takes its store configuration from the module.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>
        /// The product type is ignored, a repeated id is skipped, and every product added is
        /// available to purchase.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.Find(p => p.definition.id == id) == null)
                products.Add(new Product(new ProductDefinition(id), true));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new StoreController(listener, new List<Product>(builder.products)), new ExtensionProvider());
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            // No payment is ever made here.
            public void InitiatePurchase(Product product)
            {
                Debug.Log("Purchasing: no payment for " + (product == null ? "no product" : product.definition.id));
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        private sealed class ExtensionProvider : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>()
            {
                object extension = this;
                return extension is T ? (T)extension : default(T);
            }

            // Nothing was bought, so nothing is restored.
            public void RestoreTransactions(Action<bool> callback)
            {
                if (callback != null) callback(true);
            }
        }
    }
}
