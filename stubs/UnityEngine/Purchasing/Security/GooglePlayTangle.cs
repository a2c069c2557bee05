// Stand-in for Unity IAP (UnityEngine.Purchasing.Security): the game's Google Play public key is missing, so there is no data.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
