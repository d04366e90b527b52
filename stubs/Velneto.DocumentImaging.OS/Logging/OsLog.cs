// Stand-in for the maker's OS library: appends timestamped lines to the log file.
using System;
using System.Diagnostics;
using System.IO;

namespace Velneto.DocumentImaging.OS.Logging
{
    public static class OsLog
    {
        private static readonly Object _lock = new Object();

        public static void WriteMessage(String message)
        {
            lock (_lock)
            {
                try
                {
                    File.AppendAllText(OsCfg.GetLogFile("wizard.log", true),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Written only by a caller built in Debug.
        /// </summary>
        [Conditional("DEBUG")]
        public static void WriteDebugMessage(String message)
        {
            WriteMessage(message);
        }

        public static void WriteDebugMessageAlways(String message)
        {
            WriteMessage(message);
        }
    }
}
