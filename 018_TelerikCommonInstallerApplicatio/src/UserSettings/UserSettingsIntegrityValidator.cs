/*
 * Checks that the stored user settings can be loaded. If reading a setting throws, it deletes the
 * configuration file named in the first ConfigurationErrorsException in the error chain that
 * carries a file name. Delete failures are reported as metrics instead of being thrown.
 */
namespace Telerik.CommonInstaller.Application.UserSettings
{
    using System;
    using Telerik.CommonInstaller.Application.Properties;
    using Telerik.CommonInstaller.DataAccess.Exceptions;
    using Telerik.CommonInstaller.DataAccess.Helpers;
    using Telerik.CommonInstaller.SystemWrappers.FileSystem;

    public class UserSettingsIntegrityValidator
    {
        public void EnsureUserSettingsIntegrity()
        {
            try
            {
                // Reading any property makes Settings.Default load its file; the value itself is
                // discarded.
                var tempSettings = Settings.Default.DownloadLocation;
            }
            catch (Exception ex)
            {
                // When no exception in the chain names a file, an empty path is passed to
                // TryDeleteFile.
                var userSettingsFilePath = this.GetConfigurationFilePath(ex);
                this.TryDeleteFile(userSettingsFilePath);
            }
        }

        /// <summary>
        /// Failures, such as a locked file, are reported as "UserSettingsFileLockedError" and
        /// otherwise ignored.
        /// </summary>
        private void TryDeleteFile(string filePath)
        {
            try
            {
                IFileSystemOperator fileSystemOperator = new FileSystemOperator();
                fileSystemOperator.DeleteFile(filePath);
            }
            catch (Exception ex)
            {
                var reporter = new HandledErrorMetricsReporter();
                reporter.ReportAsync(ex, "UserSettingsFileLockedError");
            }
        }

        /// <summary>
        /// Finds the first ConfigurationErrorsException; while its Filename is empty, it searches
        /// again from that exception's inner exception. For example, an outer error without a file
        /// name wrapping one that has a file name returns the inner error's path. If none has a
        /// file name, it returns an empty string.
        /// </summary>
        private string GetConfigurationFilePath(Exception e)
        {
            var configurationErrorsException = InnerExceptionSearcher.GetFirstInnerExceptionOfType<System.Configuration.ConfigurationErrorsException>(e) as System.Configuration.ConfigurationErrorsException;

            while (configurationErrorsException != null && string.IsNullOrEmpty(configurationErrorsException.Filename))
            {
                configurationErrorsException = InnerExceptionSearcher.GetFirstInnerExceptionOfType<System.Configuration.ConfigurationErrorsException>(configurationErrorsException.InnerException) as System.Configuration.ConfigurationErrorsException;
            }

            if (configurationErrorsException != null)
            {
                return configurationErrorsException.Filename;
            }

            return string.Empty;
        }
    }
}
