/*
 * Appends timestamped, indented lines to one log file under a lock, so writes from several threads
 * do not interleave. The path is worked out again from AppContext on every write and falls back to
 * ApplicationPath\Logs\HOAutoUpdate2.log.
 */
using System;
using System.IO;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Writes the AutoUpdate log file under AppContext.ApplicationLogPath
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static int _indentLevel;

        public static int IndentLevel
        {
            get { return _indentLevel; }
            // Negative values clamp to 0. Each level adds four spaces, so level 2 indents by 8.
            set { _indentLevel = Math.Max(0, value); }
        }

        public static string LogFilePath
        {
            get
            {
                string logPath = string.IsNullOrEmpty(AppContext.ApplicationLogPath) ? Path.Combine(AppContext.ApplicationPath, "Logs") : AppContext.ApplicationLogPath;
                string logFileName = string.IsNullOrEmpty(AppContext.ApplicationLogFileName) ? "HOAutoUpdate2.log" : AppContext.ApplicationLogFileName;
                return Path.Combine(logPath, logFileName);
            }
        }

        public static void LogToFile(string text)
        {
            // Any failure while writing is caught and dropped, so logging never throws to the
            // caller.
            try
            {
                lock (_lock)
                {
                    string logFile = LogFilePath;
                    // The folder is created on each write, so a removed log folder is made again.
                    Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                    string indent = new string(' ', IndentLevel * 4);
                    File.AppendAllText(logFile, DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + indent + text + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogError(Exception ex)
        {
            // Writes two entries: the message alone, then ex.ToString() with the type, stack trace
            // and inner exceptions.
            LogToFile("ERROR: " + ex.Message);
            LogToFile(ex.ToString());
        }

        public static void LogSeparator()
        {
            LogToFile(new string('-', 80));
        }
    }
}
