// Stand-in for Unity IAP (billing): every purchase is answered unpaid; only a test's own call to
// UnityPurchasing.ApproveNextPurchaseForTest() makes the next one pay. Prices are the store's own list below.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// The modules passed in are ignored by this stub; Unity IAP uses them to choose and
        /// configure the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // Price and currency come from the fixed table above, with 0.99 USD for any id not in
            // it, where Unity IAP fills product metadata from the store during initialization.
            decimal price = UnityPurchasing.Prices.TryGetValue(id, out decimal p) ? p : 0.99m;
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type }, availableToPurchase = true,
                metadata = new ProductMetadata { localizedPrice = price, isoCurrencyCode = "USD" } });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt;
    }

    public class ProductCollection
    {
        internal List<Product> list;
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        internal static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>
        {
            ["buddyrun_item_coin_s"] = 0.99m, ["buddyrun_item_coin_m"] = 2.99m, ["buddyrun_item_coin_l"] = 4.99m, ["buddyrun_item_coin_xl"] = 9.99m,
            ["buddyrun_item_diamond_s"] = 0.99m, ["buddyrun_item_diamond_m"] = 2.99m, ["buddyrun_item_diamond_l"] = 4.99m, ["buddyrun_item_diamond_xl"] = 9.99m,
            ["buddyrun_item_double_coins"] = 3.99m, ["buddyrun_item_starter_pack"] = 1.99m
        };

        private static bool _approveNext;

        // Test only: the next purchase is paid.
        public static void ApproveNextPurchaseForTest() { _approveNext = true; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController { listener = listener, products = new ProductCollection { list = builder.products } };
            // Initialization here always succeeds on the next posted call and OnInitializeFailed
            // is never called, while Unity IAP can report failures such as PurchasingUnavailable.
            Engine.Post(() => listener.OnInitialized(controller, controller));
        }

        private class StoreController : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product)
            {
                bool paid = _approveNext;
                _approveNext = false;
                Engine.Print("[store] purchase " + product.definition.id + (paid ? " paid" : " not paid"));
                if (!paid)
                {
                    Engine.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }
                string transaction = Guid.NewGuid().ToString("N");
                string payload = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    ["json"] = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { ["orderId"] = transaction, ["productId"] = product.definition.id }),
                    ["signature"] = "test-signature"
                });
                product.receipt = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { ["Store"] = "GooglePlay", ["TransactionID"] = transaction, ["Payload"] = payload });
                // The value ProcessPurchase returns is ignored, so Pending has no effect here,
                // whereas in Unity IAP a pending purchase stays open until it is confirmed.
                Engine.Post(() => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }));
            }
        }
    }
}
