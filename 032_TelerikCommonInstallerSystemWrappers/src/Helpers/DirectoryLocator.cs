using System;
using System.IO;

namespace Telerik.CommonInstaller.SystemWrappers.Helpers
{
    /// <summary>
    /// The folders the installer works in: products install under Program Files, while downloads,
    /// logs and user settings stay in the user's local application data.
    /// </summary>
    public class DirectoryLocator
    {
        private const string CompanyFolderName = "Progress";
        private const string ApplicationFolderName = "Telerik";
        private const string ApplicationSubfolderName = "Installer";

        public string GetDefaultInstallDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), CompanyFolderName);
        }

        public string GetDownloadDirectory()
        {
            return this.GetApplicationDirectory("Downloads");
        }

        public string GetLogDirectory()
        {
            return this.GetApplicationDirectory("Logs");
        }

        public string GetUserSettingsDirectory()
        {
            return this.GetApplicationDirectory("UserSettings");
        }

        private string GetApplicationDirectory(string folderName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationFolderName, ApplicationSubfolderName, folderName);
        }
    }
}
