// Stand-in for Unity IAP (UnityEngine.Purchasing): the WinRT store's name.
namespace UnityEngine.Purchasing
{
    public class WinRT
    {
        public const string Name = "WinRTStore";
    }
}
