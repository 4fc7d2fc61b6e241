/*
 * Three outcomes an installer run can report: success, failure, or restart needed.
 */
namespace Telerik.CommonInstaller.Installation.Exe
{
    public enum ExeInstallerResultType
    {
        Success,
        Failure,
        RestartRequired
    }
}
