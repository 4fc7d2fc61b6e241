/*
 * Describes a repair run of a package. After the standard install properties it appends reinstall
 * properties that cover all features, then any caller arguments.
 */
namespace Telerik.CommonInstaller.Installation.Msi
{
    public class MsiRepairInstallationInfo : MsiInstallationInfo
    {
        private const string ReinstallArgumentsString = "REINSTALL=ALL REINSTALLMODE=ecmus";

        public MsiRepairInstallationInfo(string filePath) :
    this(filePath, string.Empty)
        {
        }

        public MsiRepairInstallationInfo(string filePath, string arguments) :
    base(filePath)
        {
            this.AppendArgument(MsiRepairInstallationInfo.ReinstallArgumentsString);
            this.AppendArgument(arguments);
        }
    }
}
