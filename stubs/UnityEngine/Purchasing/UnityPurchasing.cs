// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing
{
    public abstract partial class UnityPurchasing
    {
        public static void Initialize(UnityEngine.Purchasing.IStoreListener listener, UnityEngine.Purchasing.ConfigurationBuilder builder) { }
    }
}

