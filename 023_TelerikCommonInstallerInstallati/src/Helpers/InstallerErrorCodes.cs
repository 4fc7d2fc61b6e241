namespace Telerik.CommonInstaller.Installation.Helpers
{
    public enum InstallerErrorCodes
    {
        /// <summary>
        /// Indicates that the installation was successful and it requires a reboot, in order to complete the process.
        /// </summary>
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010,
    }
}
