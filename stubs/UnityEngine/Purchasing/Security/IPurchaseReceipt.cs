// Stand-in for Unity IAP (UnityEngine.Purchasing.Security): a verified purchase receipt.
namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }
}
