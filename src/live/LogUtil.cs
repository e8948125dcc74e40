using System;
using System.IO;

namespace FenneNex.live
{
    public static class LogUtil
    {
        private static readonly string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenneNex.log");

        /// <summary>
        /// Appends the line to the log file beside the program.
        /// </summary>
        public static void LogOut(string line)
        {
            lock (logFile)
            {
                File.AppendAllText(logFile, line + Environment.NewLine);
            }
        }
    }
}
