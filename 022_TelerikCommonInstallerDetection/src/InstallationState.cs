namespace Telerik.CommonInstaller.Detection
{
    /// <summary>
    /// Represents possible states for detectable components.
    /// </summary>
    public enum InstallationState
    {
        /// <summary>
        /// Component is installed.
        /// </summary>
        Installed,

        /// <summary>
        /// Component is absent.
        /// </summary>
        NotInstalled,
    }
}
