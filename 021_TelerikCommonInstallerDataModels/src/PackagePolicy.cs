/*
 * How many installers in a package must be installable: all of them, or at least one.
 */
namespace Telerik.CommonInstaller.DataModels
{
    public enum PackagePolicy
    {
        InstallAll = 0,
        AtLeastOneInstallerMustBeInstallable = 1
    }
}
