// Stand-in for Unity IAP (UnityEngine.Purchasing.Extension): a store module given to ConfigurationBuilder.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
