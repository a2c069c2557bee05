// Stand-in for SimpleJson: JSON text to JsonObject/JsonArray/long/double/string/bool and back, plus typed (de)serialization.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace SimpleJson
{
    public static class SimpleJson
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static object DeserializeObject(string json)
        {
            object obj;
            if (TryDeserializeObject(json, out obj)) return obj;
            throw new SerializationException("Invalid JSON string");
        }

        public static T DeserializeObject<T>(string json)
        {
            return (T)DeserializeObject(json, typeof(T));
        }

        public static object DeserializeObject(string json, Type type)
        {
            object value = DeserializeObject(json);
            return type == null ? value : ConvertTo(value, type);
        }

        public static bool TryDeserializeObject(string json, out object obj)
        {
            obj = null;
            if (json == null) return true;
            int index = 0;
            bool success = true;
            obj = ParseValue(json, ref index, ref success);
            if (!success) obj = null;
            return success;
        }

        public static string SerializeObject(object json)
        {
            var sb = new StringBuilder(256);
            Serialize(json, sb);
            return sb.ToString();
        }

        // ---- parsing ----
        static void SkipWhite(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static object ParseValue(string s, ref int i, ref bool ok)
        {
            SkipWhite(s, ref i);
            if (i >= s.Length) { ok = false; return null; }
            char c = s[i];
            if (c == '{') return ParseObject(s, ref i, ref ok);
            if (c == '[') return ParseArray(s, ref i, ref ok);
            if (c == '"') return ParseString(s, ref i, ref ok);
            if (c == '-' || (c >= '0' && c <= '9')) return ParseNumber(s, ref i, ref ok);
            if (Word(s, ref i, "true")) return true;
            if (Word(s, ref i, "false")) return false;
            if (Word(s, ref i, "null")) return null;
            ok = false;
            return null;
        }

        static bool Word(string s, ref int i, string w)
        {
            if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
            i += w.Length;
            return true;
        }

        static JsonObject ParseObject(string s, ref int i, ref bool ok)
        {
            var obj = new JsonObject();
            i++;
            SkipWhite(s, ref i);
            if (i < s.Length && s[i] == '}') { i++; return obj; }
            while (ok)
            {
                SkipWhite(s, ref i);
                if (i >= s.Length || s[i] != '"') { ok = false; return null; }
                string key = ParseString(s, ref i, ref ok);
                SkipWhite(s, ref i);
                if (!ok || i >= s.Length || s[i] != ':') { ok = false; return null; }
                i++;
                object value = ParseValue(s, ref i, ref ok);
                if (!ok) return null;
                obj[key] = value;
                SkipWhite(s, ref i);
                if (i >= s.Length) { ok = false; return null; }
                if (s[i] == ',') { i++; continue; }
                if (s[i] == '}') { i++; return obj; }
                ok = false;
            }
            return null;
        }

        static JsonArray ParseArray(string s, ref int i, ref bool ok)
        {
            var arr = new JsonArray();
            i++;
            SkipWhite(s, ref i);
            if (i < s.Length && s[i] == ']') { i++; return arr; }
            while (ok)
            {
                object value = ParseValue(s, ref i, ref ok);
                if (!ok) return null;
                arr.Add(value);
                SkipWhite(s, ref i);
                if (i >= s.Length) { ok = false; return null; }
                if (s[i] == ',') { i++; continue; }
                if (s[i] == ']') { i++; return arr; }
                ok = false;
            }
            return null;
        }

        static string ParseString(string s, ref int i, ref bool ok)
        {
            var sb = new StringBuilder();
            i++;
            while (i < s.Length)
            {
                char c = s[i++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) break;
                c = s[i++];
                switch (c)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        uint code;
                        if (i + 4 > s.Length || !uint.TryParse(s.Substring(i, 4), NumberStyles.HexNumber, Inv, out code)) { ok = false; return null; }
                        sb.Append((char)code);
                        i += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }
            ok = false;
            return null;
        }

        static object ParseNumber(string s, ref int i, ref bool ok)
        {
            int start = i;
            while (i < s.Length && "0123456789+-.eE".IndexOf(s[i]) >= 0) i++;
            string str = s.Substring(start, i - start);
            if (str.IndexOf('.') >= 0 || str.IndexOf('e') >= 0 || str.IndexOf('E') >= 0)
            {
                double d;
                ok = double.TryParse(str, NumberStyles.Any, Inv, out d);
                return d;
            }
            long l;
            if (long.TryParse(str, NumberStyles.Any, Inv, out l)) return l;
            // An integer outside the range of long becomes a double here, whereas SimpleJson's own
            // parser fails on it.
            double big;
            ok = double.TryParse(str, NumberStyles.Any, Inv, out big);
            return big;
        }

        // ---- serializing ----
        static void Serialize(object v, StringBuilder sb)
        {
            if (v == null) { sb.Append("null"); return; }
            if (v is string || v is char) { Quote(v.ToString(), sb); return; }
            if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
            if (v is Enum) { sb.Append(Convert.ToInt64(v, Inv).ToString(Inv)); return; }
            if (v is float) { sb.Append(((float)v).ToString("R", Inv)); return; }
            if (v is double) { sb.Append(((double)v).ToString("R", Inv)); return; }
            if (v is decimal || v is long || v is int || v is short || v is sbyte || v is ulong || v is uint || v is ushort || v is byte)
            {
                sb.Append(((IFormattable)v).ToString(null, Inv));
                return;
            }
            if (v is DateTime) { Quote(((DateTime)v).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", Inv), sb); return; }
            if (v is Guid) { Quote(((Guid)v).ToString("D"), sb); return; }
            var gdict = v as IEnumerable<KeyValuePair<string, object>>;
            if (gdict != null)
            {
                sb.Append('{');
                bool first = true;
                foreach (var kv in gdict)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Quote(kv.Key, sb);
                    sb.Append(':');
                    Serialize(kv.Value, sb);
                }
                sb.Append('}');
                return;
            }
            var dict = v as IDictionary;
            if (dict != null)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in dict)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Quote(Convert.ToString(e.Key, Inv), sb);
                    sb.Append(':');
                    Serialize(e.Value, sb);
                }
                sb.Append('}');
                return;
            }
            var list = v as IEnumerable;
            if (list != null)
            {
                sb.Append('[');
                bool first = true;
                foreach (object o in list)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Serialize(o, sb);
                }
                sb.Append(']');
                return;
            }
            SerializePoco(v, sb);
        }

        static void SerializePoco(object v, StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            Type t = v.GetType();
            // Structs (vectors, colors) give their fields only: their computed properties return new structs.
            PropertyInfo[] props = t.IsValueType ? new PropertyInfo[0] : t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in props)
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                if (!first) sb.Append(',');
                first = false;
                Quote(p.Name, sb);
                sb.Append(':');
                Serialize(p.GetValue(v, null), sb);
            }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!first) sb.Append(',');
                first = false;
                Quote(f.Name, sb);
                sb.Append(':');
                Serialize(f.GetValue(v), sb);
            }
            sb.Append('}');
        }

        static void Quote(string s, StringBuilder sb)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", Inv));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- typed mapping ----
        static object ConvertTo(object value, Type type)
        {
            if (type == typeof(object)) return value;
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null) type = under;
            if (type.IsInstanceOfType(value)) return value;

            if (type.IsEnum)
            {
                var str = value as string;
                return str != null ? Enum.Parse(type, str, true) : Enum.ToObject(type, Convert.ToInt64(value, Inv));
            }
            if (type == typeof(Guid)) return new Guid(value.ToString());
            if (type == typeof(DateTime)) return DateTime.Parse(value.ToString(), Inv, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            if (type == typeof(string)) return Convert.ToString(value, Inv);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type, Inv);

            var arr = value as JsonArray;
            if (arr != null) return ToList(arr, type);
            var obj = value as JsonObject;
            if (obj != null) return ToObject(obj, type);
            throw new SerializationException("Cannot convert " + value.GetType().Name + " to " + type.Name);
        }

        static object ToList(JsonArray arr, Type type)
        {
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array a = Array.CreateInstance(et, arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(ConvertTo(arr[i], et), i);
                return a;
            }
            Type elem = typeof(object);
            if (type.IsGenericType) elem = type.GetGenericArguments()[0];
            Type listType = type.IsInterface ? typeof(List<>).MakeGenericType(elem) : type;
            var list = (IList)Activator.CreateInstance(listType);
            foreach (object o in arr) list.Add(ConvertTo(o, elem));
            return list;
        }

        static object ToObject(JsonObject obj, Type type)
        {
            if (type.IsGenericType && (typeof(IDictionary).IsAssignableFrom(type) || type.GetGenericTypeDefinition() == typeof(IDictionary<,>)))
            {
                Type[] args = type.GetGenericArguments();
                Type dictType = type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : type;
                var dict = (IDictionary)Activator.CreateInstance(dictType);
                foreach (var kv in obj) dict[ConvertTo(kv.Key, args[0])] = ConvertTo(kv.Value, args[1]);
                return dict;
            }
            object result = Activator.CreateInstance(type, true);
            foreach (var kv in obj)
            {
                FieldInfo f = type.GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
                if (f != null && !f.IsInitOnly) { f.SetValue(result, ConvertTo(kv.Value, f.FieldType)); continue; }
                PropertyInfo p = type.GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(result, ConvertTo(kv.Value, p.PropertyType), null);
            }
            return result;
        }
    }
}
