// GENERATED SKELETON (SimpleJson (facebook-csharp-sdk SimpleJson)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace SimpleJson
{
    public partial class JsonObject : Dictionary<string,object>
    {
        public JsonObject() { }
        public virtual void Add(string key, object value) { }
        public virtual void Add(KeyValuePair<string, object> item) { }
        public virtual void Clear() { }
        public virtual bool ContainsKey(string key) { return default; }
        public int Count { get; set; }
        public Dictionary<string, object>.KeyCollection Keys { get; set; }
        public virtual bool Remove(string key) { return default; }
        public object this[string key] { get { return default; } set { } }
        public virtual string ToString() { return default; }
        public virtual bool TryGetValue(string key, out object value) { value = default; return default; }
    }
}

