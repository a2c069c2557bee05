// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing.Extension)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing.Extension
{
    public partial interface IPurchasingModule
    {

    }
}

