// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Pending
    }
}

