// Stand-in for Unity IAP (UnityEngine.Purchasing): the default store module.
using UnityEngine.Purchasing.Extension;
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }
}
