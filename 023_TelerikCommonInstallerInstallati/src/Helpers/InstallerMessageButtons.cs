/*
 * Dialog button sets, one for each MessageButtons value that ToInstallerMessageButtons maps.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    public enum InstallerMessageButtons
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,        
        RetryCancel
    }
}
