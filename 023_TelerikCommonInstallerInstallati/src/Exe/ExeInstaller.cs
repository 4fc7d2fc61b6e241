/*
 * Runs an external installer executable as a hidden child process and blocks until it exits. Exit
 * code 0 maps to success and 3010 maps to restart required. Any other code is a failure, and for a
 * failure the installer's log files can be merged into one dated log file. Environment variables
 * in the arguments and log paths are expanded before use. The two Ensure methods are prechecks
 * meant to run before Install, and each hands the dialog handler to a helper.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Telerik.CommonInstaller.Installation.DialogHandler;
using Telerik.CommonInstaller.Installation.Helpers;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.Installation.Exe
{
    public class ExeInstaller
    {
        private readonly DialogHandlerBase dialogHandler;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly LogFileMerger logFileMerger;
        private readonly string logDirectory;
        /// <summary>
        /// Rejects a second Install call on the same instance while one is still running. It is
        /// cleared on both the normal path and the exception path.
        /// </summary>
        private bool installationRunning;

        public ExeInstaller(DialogHandlerBase dialogHandler)
            : this(dialogHandler, new FileSystemOperator(), new LogFileMerger(), new DirectoryLocator().GetLogDirectory())
        {
        }

        internal ExeInstaller(DialogHandlerBase dialogHandler, IFileSystemOperator fileSystemOperator, LogFileMerger logFileMerger, string logDirectory)
        {
            this.dialogHandler = dialogHandler;
            this.fileSystemOperator = fileSystemOperator;
            this.logFileMerger = logFileMerger;
            this.logDirectory = logDirectory;
        }

        public bool EnsureWindowsInstallerNotRunning()
        {
            return new InstallationConcurrencyHelper(this.dialogHandler).EnsureWindowsInstallerNotRunning();
        }

        public bool EnsureRestartNotRequired()
        {
            return new RestardRequiredHelper(this.dialogHandler).EnsureRestartNotRequired();
        }

        /// <summary>
        /// logFileLocations may contain %VAR% tokens. If it is null or empty, no merged log is
        /// produced.
        /// </summary>
        public ExeInstallerResult Install(string filePath, string arguments, string[] logFileLocations = null)
        {
            if (this.installationRunning)
            {
                throw new InvalidOperationException("Installation is already in progress!");
            }

            var process = new Process();
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.UseShellExecute = false;
            process.EnableRaisingEvents = true;
            process.StartInfo.FileName = filePath;
            // The argument tokens are expanded here. The exception message at the catch still
            // shows the raw, unexpanded arguments.
            process.StartInfo.Arguments = this.DetokenizeString(arguments);

            this.installationRunning = true;
            try
            {
                process.Start();
                // WaitForExit blocks the calling thread until the installer finishes, because
                // ExitCode cannot be read before the process exits.
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                this.installationRunning = false;
                process.Dispose();
                // Trim removes the trailing space left when arguments is empty.
                throw new ExeInstallerException($"Installation failed. Command executed: {filePath} {arguments}".Trim(), ex);
            }

            this.installationRunning = false;
            var exitCode = process.ExitCode;
            process.Dispose();
            // 3010 is the standard Windows Installer code for success with a reboot pending, so it
            // is not treated as a failure.
            if (exitCode == 0)
            {
                return new ExeInstallerResult(ExeInstallerResultType.Success, exitCode);
            }
            else if (exitCode == 3010)
            {
                return new ExeInstallerResult(ExeInstallerResultType.RestartRequired, exitCode);
            }
            else
            {
                if (logFileLocations?.Length > 0)
                {
                    var logFiles = this.DetokenizePaths(logFileLocations);
                    var logFilePath = this.GetLogFilePath(Path.GetFileNameWithoutExtension(filePath));
                    // If merging fails, the code falls through to a failure result with no log
                    // path. That result's OperationLogPath is an empty string.
                    if (this.logFileMerger.TryMergeLogFiles(logFiles, logFilePath))
                    {
                        return new ExeInstallerResult(ExeInstallerResultType.Failure, exitCode, logFilePath);
                    }
                }

                return new ExeInstallerResult(ExeInstallerResultType.Failure, exitCode);
            }
        }

        private string[] DetokenizePaths(string[] strings)
        {
            var result = new string[strings.Length];
            for (var i = 0; i < strings.Length; i++)
            {
                result[i] = this.DetokenizeString(strings[i]);
            }

            return result;
        }

        private string DetokenizeString(string s)
        {
            return Environment.ExpandEnvironmentVariables(s);
        }

        private string GetLogFilePath(string suffix)
        {
            // The name uses the invariant-culture date and the installer file name without its
            // extension. For C:\x\setup.exe it becomes exe_log_<yyyy-MM-dd>_setup.log, so repeated
            // failures of the same installer on the same day target one path.
            string logFileName = $"exe_log_{DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}_{suffix}.log";
            if (!this.fileSystemOperator.DirectoryExists(this.logDirectory))
            {
                this.fileSystemOperator.CreateDirectory(this.logDirectory);
            }

            return Path.Combine(this.logDirectory, logFileName);
        }
    }
}
