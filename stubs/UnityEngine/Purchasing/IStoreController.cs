// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing
{
    public partial interface IStoreController
    {
        void ConfirmPendingPurchase(UnityEngine.Purchasing.Product product);
        void InitiatePurchase(string productId);
        UnityEngine.Purchasing.ProductCollection products { get; set; }
    }
}

