/*
 * Checks that the logging service appends an information entry and then an error entry to the log
 * file in the folder the directory locator names.
 */
using System;
using System.IO;
using Telerik.CommonInstaller.Logging;
using Telerik.CommonInstaller.SystemWrappers.Helpers;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P013
{
    public class LoggingServiceTests
    {
        [Fact]
        public void MessageAndErrorAreAppendedToTheLogFileInTheLogFolder()
        {
            string logFile = Path.Combine(new DirectoryLocator().GetLogDirectory(), "TelerikInstallerLog.txt");
            // GUIDs make the lines unique, so the search finds this run's entries even though the
            // file keeps lines from earlier runs.
            string message = "Download started " + Guid.NewGuid();
            string error = "Download failed " + Guid.NewGuid();
            var loggingService = new LoggingService();

            loggingService.LogMessage(message);
            loggingService.LogError(error);

            string log = File.ReadAllText(logFile);
            // Each entry is expected as a line ending in its level, followed by the text on its
            // own line, and the error must come after the message.
            int messageAt = log.IndexOf(" - Information" + Environment.NewLine + message + Environment.NewLine);
            int errorAt = log.IndexOf(" - Error" + Environment.NewLine + error + Environment.NewLine);
            Assert.True(messageAt >= 0, log);
            Assert.True(errorAt > messageAt, log);
        }
    }
}
