// Stand-in for the maker's U2 framework: JsonUtils, JSON text to JsonHashtable / ArrayList / string / double / bool.
using System.Collections;
using SimpleJson;

namespace U2
{
    public static class JsonUtils
    {
        // Returns null when the text is not valid JSON.
        public static object jsonDecode(string json)
        {
            object value;
            if (!SimpleJson.SimpleJson.TryDeserializeObject(json, out value)) return null;
            return Convert(value);
        }

        static object Convert(object value)
        {
            var obj = value as JsonObject;
            if (obj != null)
            {
                var ht = new JsonHashtable();
                foreach (var kv in obj) ht.Add(kv.Key, Convert(kv.Value));
                return ht;
            }
            var arr = value as JsonArray;
            if (arr != null)
            {
                var list = new ArrayList(arr.Count);
                foreach (object o in arr) list.Add(Convert(o));
                return list;
            }
            if (value is long) return (double)(long)value;
            return value;
        }
    }
}
