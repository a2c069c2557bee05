// Stand-in for Unity IAP (UnityEngine.Purchasing): store price data; the stand-in store gives none (blank).
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; } = "";
        public decimal localizedPrice { get; private set; }
    }
}
