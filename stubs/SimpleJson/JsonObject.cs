// Stand-in for SimpleJson: a JSON object, a string-keyed dictionary whose ToString() is its JSON text.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public JsonObject() { }
        public JsonObject(IEqualityComparer<string> comparer) : base(comparer) { }

        public void Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }

        public override string ToString()
        {
            return SimpleJson.SerializeObject(this) ?? string.Empty;
        }
    }
}
