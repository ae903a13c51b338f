// Stand-in for Unity IAP, a billing service: only the members that IAPManager calls. It answers
// unpaid (purchases declined, nothing to restore) unless a test sets approvePurchases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class Product {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct;
    }

    public class ProductCollection {
        internal List<Product> all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder {
        internal readonly ProductCollection products = new ProductCollection { all = new List<Product>() };

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing {
        // Only a test's own call sets this; EngineHost.Reset clears it.
        public static bool approvePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            Store store = new Store { listener = listener, products = builder.products };
            // This stub reports success at once, inside this call, with itself as controller and
            // extensions; Unity IAP reports initialization later, once the store answers.
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions {
        internal IStoreListener listener;
        readonly List<Product> bought = new List<Product>();
        public ProductCollection products { get; internal set; }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        public void InitiatePurchase(Product product) {
            if (!UnityPurchasing.approvePurchases) {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            bought.Add(product);
            // This stub ignores the result of ProcessPurchase, whereas Unity IAP keeps a purchase
            // pending unless Complete is returned.
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public void RestoreTransactions(Action<bool> callback) {
            if (UnityPurchasing.approvePurchases) {
                bought.Where(p => p.definition.type == ProductType.NonConsumable).ToList()
                    .ForEach(p => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p }));
            }
            callback(UnityPurchasing.approvePurchases);
        }
    }
}
