// Stand-in for Unity IAP (UnityEngine.Purchasing): kinds of products.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
