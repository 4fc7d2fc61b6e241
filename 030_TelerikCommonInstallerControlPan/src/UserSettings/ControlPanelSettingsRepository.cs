/*
 * Settings repository for the control panel; the parameterless constructor supplies a new
 * DirectoryLocator, and the override asks for a working-directory update only when the download or
 * install location is null or empty.
 */
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.UserSettings
{
    public class ControlPanelSettingsRepository : SettingsRepository
    {
        public ControlPanelSettingsRepository() : this(new DirectoryLocator())
        {
        }

        public ControlPanelSettingsRepository(DirectoryLocator directoryLocator) : base(directoryLocator)
        {
        }

        /// <summary>
        /// For example, a set download path with an empty install path returns true.
        /// </summary>
        protected override bool ShouldUpdateWorkingDirectories(string downloadLocation, string installLocation)
        {
            return string.IsNullOrEmpty(downloadLocation) || string.IsNullOrEmpty(installLocation);
        }
    }
}
