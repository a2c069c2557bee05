// Stand-in for Unity IAP (UnityEngine.Purchasing): store-specific extensions (none here).
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
