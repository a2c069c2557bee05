// Stand-in for Unity IAP (UnityEngine.Purchasing): the store controller of a store that is there but takes no payment.
using System.Collections.Generic;
namespace UnityEngine.Purchasing
{
    public sealed class PurchasingManager : IStoreController, IExtensionProvider
    {
        private static PurchasingManager s_Current;
        private readonly IStoreListener m_Listener;
        private readonly HashSet<string> m_Confirmed = new HashSet<string>();

        private PurchasingManager(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> list = new List<Product>();
            foreach (ProductDefinition d in builder.products) list.Add(new Product(d, FakePrice()));
            s_Current = new PurchasingManager(listener, new ProductCollection(list));
            Debug.Log("UnityIAP: store initialized with " + list.Count + " products (no payments)");
            listener.OnInitialized(s_Current, s_Current);
        }

        static ProductMetadata FakePrice()
        {
            return new ProductMetadata("$0.01", 0.01m);
        }

        // The store takes no payment: every purchase fails.
        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId), FakePrice()), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null) m_Confirmed.Add(product.definition.id);
        }

        // Tests only: the store reports a paid purchase of productId carrying that receipt.
        public static void SimulatePaidPurchase(string productId, string receipt)
        {
            Product product = s_Current.products.WithID(productId);
            product.receipt = receipt;
            if (s_Current.m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                s_Current.ConfirmPendingPurchase(product);
        }

        // Tests only: whether the game has confirmed (finished) a purchase of productId.
        public static bool IsConfirmed(string productId)
        {
            return s_Current != null && s_Current.m_Confirmed.Contains(productId);
        }
    }
}
