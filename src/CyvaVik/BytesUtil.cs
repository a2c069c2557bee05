// Reads and writes the little-endian values and strings of the social-platform messages.
using System;
using System.Collections.Generic;
using System.Text;

namespace CyvaVik
{
    public static class BytesUtil
    {
        public enum EncodeType
        {
            UTF8
        }

        // Reads one primitive value at index and moves index past it.
        public static T Read<T>(this byte[] bytes, ref int index)
        {
            object v;
            Type t = typeof(T);
            if (t == typeof(int)) { v = BitConverter.ToInt32(bytes, index); index += 4; }
            else if (t == typeof(short)) { v = BitConverter.ToInt16(bytes, index); index += 2; }
            else if (t == typeof(long)) { v = BitConverter.ToInt64(bytes, index); index += 8; }
            else if (t == typeof(float)) { v = BitConverter.ToSingle(bytes, index); index += 4; }
            else if (t == typeof(byte)) { v = bytes[index]; index += 1; }
            else if (t == typeof(bool)) { v = bytes[index] != 0; index += 1; }
            else throw new NotSupportedException("BytesUtil.Read " + t);
            return (T)v;
        }

        // Reads up to count bytes (clipped to the end of the array) as text.
        public static string ReadString(EncodeType encodeType, byte[] bytes, ref int index, int count = int.MaxValue)
        {
            int n = Math.Max(0, Math.Min(count, bytes.Length - index));
            string s = Encoding.UTF8.GetString(bytes, index, n);
            index += n;
            return s;
        }

        // Bytes of count elements from index (clipped to the end): byte arrays are copied, other values converted.
        public static byte[] ToBytes<T>(this T[] array, int index, int count)
        {
            int n = Math.Max(0, Math.Min(count, array.Length - index));
            byte[] raw = array as byte[];
            if (raw != null)
            {
                byte[] copy = new byte[n];
                Buffer.BlockCopy(raw, index, copy, 0, n);
                return copy;
            }
            object[] values = new object[n];
            for (int i = 0; i < n; i++) values[i] = array[index + i];
            return ToBytes(values);
        }

        // Concatenates the bytes of each value: numbers little-endian, byte arrays as they are, strings as UTF-8.
        public static byte[] ToBytes(params object[] values)
        {
            List<byte> list = new List<byte>();
            foreach (object v in values)
            {
                if (v is int) list.AddRange(BitConverter.GetBytes((int)v));
                else if (v is short) list.AddRange(BitConverter.GetBytes((short)v));
                else if (v is long) list.AddRange(BitConverter.GetBytes((long)v));
                else if (v is float) list.AddRange(BitConverter.GetBytes((float)v));
                else if (v is bool) list.Add((byte)((bool)v ? 1 : 0));
                else if (v is byte) list.Add((byte)v);
                else if (v is byte[]) list.AddRange((byte[])v);
                else if (v is string) list.AddRange(Encoding.UTF8.GetBytes((string)v));
                else if (v != null) throw new NotSupportedException("BytesUtil.ToBytes " + v.GetType());
            }
            return list.ToArray();
        }
    }
}
