// Stand-in for Unity IAP (UnityEngine.Purchasing): store price data; the stand-in store prices every product as Unity IAP's own fake store does ("$0.01").
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, decimal price)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
        }

        public string localizedPriceString { get; private set; }
        public decimal localizedPrice { get; private set; }
    }
}
