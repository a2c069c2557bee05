// Stand-in for Unity IAP (UnityEngine.Purchasing.Security): the game's Apple root certificate is missing, so there is no data.
namespace UnityEngine.Purchasing.Security
{
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
