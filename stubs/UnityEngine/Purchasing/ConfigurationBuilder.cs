// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing
{
    public partial class ConfigurationBuilder
    {
        public static UnityEngine.Purchasing.ConfigurationBuilder Instance(UnityEngine.Purchasing.Extension.IPurchasingModule first, params UnityEngine.Purchasing.Extension.IPurchasingModule[] rest) { return default; }
        public virtual void AddProduct(string a0, UnityEngine.Purchasing.ProductType a1, UnityEngine.Purchasing.IDs a2) { }
    }
}

