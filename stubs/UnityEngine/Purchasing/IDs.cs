// GENERATED SKELETON (Unity IAP (UnityEngine.Purchasing)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Purchasing
{
    public partial class IDs : System.Collections.IEnumerable
    {
        public IDs() { }
        public virtual void Add(string id, params string[] stores) { }
        public IEnumerator GetEnumerator() { yield break; }
    }
}

