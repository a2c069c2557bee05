// Stand-in for UnityEngine.Debug: log lines go to stdout (errors prefixed "ERROR: ", warnings "WARNING: ").
using System;
namespace UnityEngine
{
    public sealed class Debug
    {
        static readonly object gate = new object();
        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        static void Write(string prefix, object message)
        {
            lock (gate)
            {
                Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
                Console.Out.Flush();
            }
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("WARNING: ", message); }
        public static void LogError(object message) { Write("ERROR: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("ERROR: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("ERROR: ", exception); }
    }
}
