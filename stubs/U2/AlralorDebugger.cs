// Stand-in for the maker's ALRALOR framework: Debugger, same log helper as U2.Debugger.
namespace ALRALOR
{
    public static class Debugger
    {
        public static void LogFormatColor(string color, string format, params object[] args)
        {
            U2.Debugger.LogFormatColor(color, format, args);
        }
    }
}
