// Stand-in for SimpleJson: a JSON array, a list of values whose ToString() is its JSON text.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonArray : List<object>
    {
        public JsonArray() { }
        public JsonArray(int capacity) : base(capacity) { }

        public override string ToString()
        {
            return SimpleJson.SerializeObject(this) ?? string.Empty;
        }
    }
}
