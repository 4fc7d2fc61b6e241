/*
 * Uses the same file path and arguments as an install, but CreateMsiOperationInfo asks for a
 * repair. Since the base hash includes the type name, a repair and an install of one package are
 * separate runs.
 */
using Telerik.CommonInstaller.Installation.Msi;
using Telerik.CommonInstaller.Operations.Helpers;

namespace Telerik.CommonInstaller.Operations.Installation.Msi
{
    public class MsiRepairInstallationOperationStartInfo : MsiInstallationOperationStartInfo
    {
        public MsiRepairInstallationOperationStartInfo(string operationTitle, string operationResourceName, string filePath, string arguments, HandleInstallerDialogDelegate handleInstallerDialog)
            : base(operationTitle, operationResourceName, filePath, arguments, handleInstallerDialog)
        {
        }

        protected MsiRepairInstallationOperationStartInfo(MsiRepairInstallationOperationStartInfo startInfo)
            : base(startInfo)
        {
        }

        public override MsiOperationInfo CreateMsiOperationInfo()
        {
            return new MsiRepairInstallationInfo(this.FilePath, this.Arguments);
        }
    }
}
