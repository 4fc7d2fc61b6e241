/*
 * Command that opens a log file with the program the shell associates with it. It is enabled only
 * while the path is non-empty and the file exists, and a failure to open is reported in a message
 * dialog instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Helpers
{
    public class OpenErrorLogCommand : ICommand
    {
        private const string FailedToOpenFileFormatString = "Failed to open file: {0}";

        private readonly string logFilePath;

        public OpenErrorLogCommand(string logFilePath)
        {
            this.logFilePath = logFilePath;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // The file's existence is checked each time this is called, not once at construction.
            return !string.IsNullOrEmpty(this.logFilePath) && File.Exists(this.logFilePath);
        }

        public void Execute(object parameter)
        {
            // Execute does not repeat the existence check, so a missing file shows up as a failure
            // from Process.Start.
            if (string.IsNullOrEmpty(this.logFilePath))
            {
                throw new InvalidOperationException("Cannot open log when log location is null or empty.");
            }

            try
            {
                Process.Start(this.logFilePath);
            }
            catch
            {
                // Any exception from starting the process is caught here and shown to the user
                // with the path that failed.
                MessageService.Instance.ShowDialog("Failed to open file", string.Format(FailedToOpenFileFormatString, this.logFilePath));
            }
        }
    }
}
