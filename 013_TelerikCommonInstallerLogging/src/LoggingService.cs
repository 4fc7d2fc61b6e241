/*
 * Appends timestamped entries, tagged Information or Error, to one text file in a log directory,
 * creating the directory if absent. Both public methods go through a single private writer that
 * holds a lock shared by all instances while it writes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.Logging
{
    public class LoggingService : ILoggingService
    {
        private const string LogFileName = "TelerikInstallerLog.txt";

        public void LogMessage(string message)
        {
            this.LogEntry(message, "Information");
        }

        public void LogError(string errorMessage)
        {
            this.LogEntry(errorMessage, "Error");
        }

        /// <summary>
        /// Static, so separate instances still take turns writing the one shared file.
        /// </summary>
        private static readonly object LoggingServiceLock = new object();
        
        private void LogEntry(string message, string type)
        {
            lock (LoggingServiceLock)
            {
                try
                {
                    // Invariant culture keeps the timestamp format the same on every machine
                    // locale.
                    var timestamp = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    var logDir = new DirectoryLocator().GetLogDirectory();
                    if (!Directory.Exists(logDir))
                    {
                        Directory.CreateDirectory(logDir);
                    }
                    
                    string logPath = Path.Combine(logDir, LogFileName);
                    StringBuilder logMessage = new StringBuilder();
                    logMessage.AppendLine($"{timestamp} - {type}");
                    logMessage.AppendLine(message);
                    // The blank line separates one entry from the next.
                    logMessage.AppendLine();
                
                    // Any exception in this block is swallowed, so logging never throws to callers
                    // and that entry is lost.
                    File.AppendAllText(logPath, logMessage.ToString());
                }
                catch
                {
                    // ignore ex
                }
            }
        }
    }
}
