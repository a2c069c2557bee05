// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing.Security)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing.Security
{
    public partial class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public virtual UnityEngine.Purchasing.Security.IPurchaseReceipt[] Validate(string unityIAPReceipt) { return default; }
    }
}

