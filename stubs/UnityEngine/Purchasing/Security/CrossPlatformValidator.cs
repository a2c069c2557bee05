// Stand-in for Unity IAP (UnityEngine.Purchasing.Security): local receipt check; with no verifiable key every receipt is refused.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        private readonly byte[] m_GooglePublicKey;
        private readonly byte[] m_AppleRootCert;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_GooglePublicKey = googlePublicKey;
            m_AppleRootCert = appleRootCert;
        }

        // Never accepts: nothing here can check a store signature, so no receipt is trusted.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("Receipt is empty");
            if ((m_GooglePublicKey == null || m_GooglePublicKey.Length == 0) && (m_AppleRootCert == null || m_AppleRootCert.Length == 0))
                throw new IAPSecurityException("No store key to validate the receipt with");
            throw new IAPSecurityException("Receipt signature cannot be verified");
        }
    }
}
