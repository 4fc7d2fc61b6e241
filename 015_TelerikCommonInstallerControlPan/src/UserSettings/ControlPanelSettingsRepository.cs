/*
 * Settings repository for the Control Panel that asks for working directories to be updated only
 * when a location is missing.
 */
using System;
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
        /// Example: a set download location with an empty install location gives true; when both
        /// are set the result is false and both values are kept.
        /// </summary>
        protected override bool ShouldUpdateWorkingDirectories(string downloadLocation, string installLocation)
        {
            return String.IsNullOrEmpty(downloadLocation) || String.IsNullOrEmpty(installLocation);
        }
    }
}
