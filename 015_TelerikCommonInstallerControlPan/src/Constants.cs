namespace Telerik.CommonInstaller.ControlPanel
{
    /// <summary>
    /// Common constants
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The file path format string for product logo images.
        /// </summary>
        public const string ImageFilePathFormatString = "pack://siteoforigin:,,,/Resources/ProductImages/{0}";

        /// <summary>
        /// The key of the application setting storing the current collection.
        /// </summary>
        public const string CollectionCodeSettingKey = "CurrentCollection";

        /// <summary>
        /// Key of the application setting paired with the current collection setting.
        /// </summary>
        public const string CollectionColorSettingKey = "CollectionColor";

        /// <summary>
        /// Name of the workflow that runs installs as a mass action per license.
        /// </summary>
        public const string PerLicenseInstallMassActionsWorkflow = "PerLicenseInstallMassActions";
    }
}
