// Stand-in for Unity IAP (UnityEngine.Purchasing): the AppleAppStore store's name.
namespace UnityEngine.Purchasing
{
    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }
}
