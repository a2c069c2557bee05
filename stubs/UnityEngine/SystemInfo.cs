// Stand-in for UnityEngine.SystemInfo: device facts (a stable id derived from the machine name).
using System;
using System.Security.Cryptography;
using System.Text;
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } =
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
