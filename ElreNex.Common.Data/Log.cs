/*
 * Appends timestamped ERROR or DEBUG lines to DbHelper.log in the application base directory. All
 * three public methods pass through Write, which builds one line and appends it under a shared
 * lock.
 */
using System;
using System.IO;

namespace ElreNex.Common.Data
{
    /// <summary>
    /// 数据访问日志：追加写入程序目录下的 DbHelper.log
    /// </summary>
    public class Log
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// 记录错误信息
        /// </summary>
        public static void WriteLog(string message)
        {
            Write("ERROR", message);
        }

        /// <summary>
        /// 记录错误信息及异常
        /// </summary>
        public static void WriteLog(string message, Exception error)
        {
            // The exception is concatenated through its ToString text, so its type, message and
            // stack trace follow the message on a new line.
            Write("ERROR", message + "\r\n" + error);
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        public static void WriteDebugLog(string message)
        {
            Write("DEBUG", message);
        }

        private static void Write(string level, string message)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DbHelper.log");
            // The lock stops lines written by concurrent threads in this process from
            // interleaving.
            lock (logLock)
            {
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + message + Environment.NewLine);
            }
        }
    }
}
