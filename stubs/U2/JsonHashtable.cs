// Stand-in for the maker's U2 framework: JsonHashtable, a decoded JSON object that keeps its values in order.
using System.Collections;
using System.Collections.Generic;

namespace U2
{
    public class JsonHashtable : Hashtable
    {
        // The object's values that are themselves objects, in document order.
        public List<Hashtable> ValueList = new List<Hashtable>();

        public override void Add(object key, object value)
        {
            base.Add(key, value);
            var ht = value as Hashtable;
            if (ht != null) ValueList.Add(ht);
        }
    }
}
