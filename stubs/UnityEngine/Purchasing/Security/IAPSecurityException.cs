// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing.Security)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing.Security
{
    public partial class IAPSecurityException : System.Exception
    {
        public string Message { get; set; }
    }
}

