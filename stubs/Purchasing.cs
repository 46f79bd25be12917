// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached and nobody pays. Initialisation
// answers at once with the products asked for, each priced with the placeholder "$-.--", unless there is
// no internet connection: then, as Unity IAP, it never answers. Every purchase fails as declined, unless
// a test's own call (UnityPurchasing.ApproveNextPurchase) pays for it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> m_Products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "$-.--";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
    }

    public class ProductCollection
    {
        internal List<Product> m_Products;

        public Product WithID(string id) { return m_Products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    /// <summary>
    /// This IStoreListener has no OnInitializeFailed, which Unity IAP's listener also declares.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public static class UnityPurchasing
    {
        static bool s_PayNext;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is called before Initialize returns, whereas Unity IAP answers later,
            // once the store has replied.
            if (Application.internetReachability != NetworkReachability.NotReachable)
                listener.OnInitialized(new StoreController(listener, builder.m_Products), new Extensions());
        }

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void ApproveNextPurchase()
        {
            s_PayNext = true;
        }

        class Extensions : IExtensionProvider { }

        class StoreController : IStoreController
        {
            readonly IStoreListener m_Listener;

            public StoreController(IStoreListener listener, List<Product> products)
            {
                m_Listener = listener;
                this.products = new ProductCollection { m_Products = products };
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                bool paid = s_PayNext;
                s_PayNext = false;
                if (paid)
                    m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
