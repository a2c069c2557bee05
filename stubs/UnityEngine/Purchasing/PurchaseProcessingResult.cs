// Stand-in for Unity IAP (UnityEngine.Purchasing): Complete finishes a purchase at once, Pending waits for ConfirmPendingPurchase.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }
}
