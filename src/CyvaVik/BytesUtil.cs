// GENERATED SKELETON (CyvaVik byte (de)serialisation helper) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace CyvaVik
{
    public static partial class BytesUtil
    {
        public static T Read<T>(this byte[] bytes, ref int index) { return default; }
        public static string ReadString(CyvaVik.BytesUtil.EncodeType encodeType, byte[] bytes, ref int index, int count = 2147483647) { return default; }
        public static byte[] ToBytes<T>(this T[] array, int index, int count) { return default; }
        public static byte[] ToBytes(params object[] values) { return default; }
        public enum EncodeType
        {
            UTF8
        }
    }
}

