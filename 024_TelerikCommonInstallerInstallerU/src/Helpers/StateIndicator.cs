/*
 * Full has the value zero, so an uninitialized StateIndicator reads as Full.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public enum StateIndicator
    {
        Full,
        Partial,
        None,
        Blocked,
        RequiredForUpdate
    }
}
