// Stand-in for Unity IAP (UnityEngine.Purchasing): why the store failed to initialize.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
