// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing.Security; generated obfuscated tangle class)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing.Security
{
    public partial class GooglePlayTangle
    {
        public static byte[] Data() { return default; }
    }
}

