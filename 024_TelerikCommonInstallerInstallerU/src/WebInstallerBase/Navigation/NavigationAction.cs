/*
 * Lists eight navigation actions, from Back to ErrorDetails; Back has the value zero, which makes
 * it the default.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation
{
    public enum NavigationAction
    {
        Back,
        Preview,
        Customization,
        Option,
        Authenticate,
        Install,
        InstallationFinished,
        ErrorDetails
    }
}
