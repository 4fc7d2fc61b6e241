/*
 * Distinguishes the two MSI operations: installing a package or uninstalling it.
 */
namespace Telerik.CommonInstaller.Operations.Installation.Msi
{
    public enum MsiInstallationOperationType
    {
        Install,
        Uninstall
    }
}
