// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing.Security)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing.Security
{
    public partial interface IPurchaseReceipt
    {
        string productID { get; set; }
    }
}

