/*
 * Combines several log files into one, wrapping each existing file's text in start and end marker
 * lines that name its path. TryMergeLogFiles rejects null arguments and returns false when none of
 * the files exist or when any step throws; otherwise it writes the target. Checking, reading and
 * writer creation are virtual, so a subclass can replace the disk access.
 */
using System;
using System.IO;

namespace Telerik.CommonInstaller.Installation.Helpers
{
    public class LogFileMerger
    {
        /// <summary>
        /// Example: for a.log the header is the row of equals signs around "Start of a.log", and
        /// the footer reads "End of a.log" in the same way.
        /// </summary>
        internal const string HeaderFormatString =
            "==================== Start of {0} ====================";

        internal const string FooterFormatString =
            "==================== End of {0} ====================";

        public bool TryMergeLogFiles(string[] logFilePaths, string targetLogFile)
        {
            if (logFilePaths == null)
            {
                throw new ArgumentNullException("logFilePaths");
            }

            if (targetLogFile == null)
            {
                throw new ArgumentNullException("targetLogFile");
            }

            try
            {
                // This only confirms that at least one file exists; missing files are skipped
                // again during the merge.
                var haveNoMsiLog = true;
                foreach (var logFile in logFilePaths)
                {
                    if (this.CheckFileExists(logFile))
                    {
                        haveNoMsiLog = false;
                        break;
                    }
                }

                if (haveNoMsiLog)
                {
                    return false;
                }

                this.MergeLogFiles(logFilePaths, targetLogFile);

                return true;
            }
            catch
            {
                return false;
            }
        }

        protected virtual bool CheckFileExists(string logFile)
        {
            return File.Exists(logFile);
        }

        protected virtual string ReadLockedFile(string filePath)
        {
            var result = string.Empty;

            // Opening with FileShare.ReadWrite allows reading a log that another writer still has
            // open.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                result = reader.ReadToEnd();
            }

            return result;
        }

        protected virtual TextWriter GetTextWriter(string file)
        {
            // A StreamWriter on a path creates the file, or replaces its content if it already
            // exists.
            return new StreamWriter(file);
        }

        private void MergeLogFiles(string[] logFilePaths, string targetLogFile)
        {
            using (var textWritter = this.GetTextWriter(targetLogFile))
            {
                foreach (var logFile in logFilePaths)
                {
                    if (this.CheckFileExists(logFile))
                    {
                        textWritter.WriteLine(LogFileMerger.HeaderFormatString, logFile);
                        textWritter.WriteLine(ReadLockedFile(logFile));
                        textWritter.WriteLine(LogFileMerger.FooterFormatString, logFile);
                    }
                }
            }
        }
    }
}
