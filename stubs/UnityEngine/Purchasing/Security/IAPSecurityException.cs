// Stand-in for Unity IAP (UnityEngine.Purchasing.Security): a receipt that could not be verified.
using System;
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }
}
