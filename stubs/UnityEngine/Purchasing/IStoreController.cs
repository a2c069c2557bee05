// Stand-in for Unity IAP (UnityEngine.Purchasing): the store operations given to the listener.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }
}
