// Stand-in for the maker's U2 framework: Debugger, log helpers that print through UnityEngine.Debug.
namespace U2
{
    public static class Debugger
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Format(format, args));
        }

        // The color only tints the editor console; the text goes out as a plain log line.
        public static void LogFormatColor(string color, string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        internal static string Format(string format, object[] args)
        {
            if (format == null) return string.Empty;
            if (args == null || args.Length == 0) return format;
            try { return string.Format(format, args); }
            catch (System.FormatException) { return format + " " + string.Join(", ", args); }
        }
    }
}
