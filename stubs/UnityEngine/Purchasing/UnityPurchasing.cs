// Stand-in for Unity IAP (UnityEngine.Purchasing): initialization hands the listener the unpaid stand-in store.
namespace UnityEngine.Purchasing
{
    public abstract class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            PurchasingManager.Initialize(listener, builder);
        }
    }
}
