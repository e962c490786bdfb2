using BrataRen.Framework.Logger;

namespace Mergeforces.GGLogging
{
    /// <summary>
    /// Game-side log lines, written through the framework logger under the "Mergeforces" category,
    /// so the logger's rules and plugins apply to them.
    /// </summary>
    public static class MFLog
    {
        private static readonly LogWriter logWriter = GGLogger.GetLogWriter("Mergeforces");

        public static void Log(string i_message)
        {
            logWriter.Info(i_message);
        }
    }
}
