/*
 * Each line is stamped with day-month-year and time and appended to a file named by today's date,
 * so a new file starts each day. An exception is written as its full ToString text. Both Exception
 * overloads end in the string overload.
 */
using System;
using System.IO;
using System.Reflection;

namespace Reports.Logs
{
    /// <summary>
    /// Appends time-stamped lines to a log file beside the executable, one file a day
    /// (Log_yyyyMMdd.txt).
    /// </summary>
    public static class LogWriter
    {
        private static readonly object _lock = new object();

        public static void WriteLog(string message)
        {
            try
            {
                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The lock keeps appends from threads of this process from interleaving in the
                // file.
                lock (_lock)
                {
                    // An IOException, such as the file held by another process, drops the line
                    // instead of failing the caller. Other exceptions still reach the caller.
                    File.AppendAllText(Path.Combine(dir, "Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                        DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " " + message + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }

        public static void WriteLog(Exception ex)
        {
            WriteLog(ex.ToString());
        }

        public static void Log(Exception ex)
        {
            WriteLog(ex);
        }
    }
}
