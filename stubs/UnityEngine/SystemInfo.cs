// Stand-in for UnityEngine.SystemInfo: device facts (a stable id derived from the machine name and the data folder).
using System;
using System.Security.Cryptography;
using System.Text;
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        static string _id;
        // Two data folders are two devices.
        public static string deviceUniqueIdentifier
        {
            get { return _id ?? Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath))).ToLowerInvariant(); }
            set { _id = value; }
        }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
