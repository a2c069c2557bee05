// Stand-in for Unity IAP (UnityEngine.Purchasing): why a purchase failed.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0,
        ProductUnavailable = 2
    }
}
