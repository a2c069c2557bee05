// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing
{
    public partial class Product
    {
        public UnityEngine.Purchasing.ProductDefinition definition { get; set; }
        public UnityEngine.Purchasing.ProductMetadata metadata { get; set; }
        public string receipt { get; set; }
    }
}

