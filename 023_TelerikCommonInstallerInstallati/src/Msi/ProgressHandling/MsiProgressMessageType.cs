/*
 * Progress message kinds, numbered to match the type field of a Windows Installer progress record.
 */
namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling
{
    internal enum MsiProgressMessageType
    {
        MasterReset = 0,
        ActionInfo = 1,
        ProgressReport = 2,
        ProgressAddition = 3
    }
}
