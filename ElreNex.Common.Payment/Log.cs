/*
 * Appends timestamped ERROR or DEBUG entries, each written as title and message, to Payment.log in
 * the application base directory. Writes are serialized by this class's own lock, which is
 * separate from the data-access log's lock.
 */
using System;
using System.IO;

namespace ElreNex.Common.Payment
{
    /// <summary>
    /// 支付日志：追加写入程序目录下的 Payment.log
    /// </summary>
    public class Log
    {
        private static readonly object logLock = new object();

        public static void Error(string title, string message)
        {
            Write("ERROR", title, message);
        }

        public static void Debug(string title, string message)
        {
            Write("DEBUG", title, message);
        }

        private static void Write(string level, string title, string message)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Payment.log");
            lock (logLock)
            {
                // An entry stays on one line only if message holds no line breaks.
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + title + ": " + message + Environment.NewLine);
            }
        }
    }
}
