// GENERATED SKELETON (SimpleJson (facebook-csharp-sdk SimpleJson)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace SimpleJson
{
    public partial class JsonArray : List<object>
    {
        public JsonArray() { }
        public virtual void Add(object item) { }
        public virtual bool Contains(object item) { return default; }
        public int Count { get; set; }
        public virtual bool Remove(object item) { return default; }
        public object this[int key] { get { return default; } set { } }
        public virtual string ToString() { return default; }
    }
}

