// Stand-in for UnityEngine.SystemInfo: device facts (a stable id per device: the machine name and the app's data folder, so two data folders are two devices).
using System;
using System.Security.Cryptography;
using System.Text;
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        static string s_Id;
        public static string deviceUniqueIdentifier
        {
            get { return s_Id ?? Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath))).ToLowerInvariant(); }
            set { s_Id = value; }
        }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
