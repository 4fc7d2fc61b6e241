/*
 * Appends text lines to one static log file. Nothing is written until LogFileLocation is assigned.
 * After that, each Write creates the folder and file if they are missing, then opens the file,
 * appends a line and closes it.
 */
using System.IO;

namespace Telerik.CommonInstaller.Operations
{
    public class Log
    {
        private static string logFileLocation;
        private static bool loggingEnabled;

        public static string LogFileLocation
        {
            get { return logFileLocation; }
            set
            {
                logFileLocation = value;
                // if we've set the location - we want to log everything
                loggingEnabled = true;
            }
        }

        public static void Write(string message)
        {
            if (!loggingEnabled)
            {
                return;
            }

            EnsureLogFile();
            // Append mode keeps earlier entries. The writer is closed after every line, so no
            // handle stays open between calls.
            using (TextWriter sw = new StreamWriter(LogFileLocation, true))
            {
                sw.WriteLine(message);
            }
        }

        private static void EnsureLogFile()
        {
            var fi = new FileInfo(LogFileLocation);
            var directory = fi.Directory.FullName;
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            if (!File.Exists(LogFileLocation))
            {
                // Close releases the handle from File.Create at once, so the StreamWriter below
                // can open the file.
                File.Create(LogFileLocation).Close();
            }

        }
    }
}
