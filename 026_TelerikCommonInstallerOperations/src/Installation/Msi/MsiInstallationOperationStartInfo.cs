/*
 * Describes installing a package from a file path. The path is the Target used for equality, and
 * CreateMsiOperationInfo passes path and arguments to an MsiInstallationInfo.
 */
using Telerik.CommonInstaller.Installation.Msi;
using Telerik.CommonInstaller.Operations.Helpers;

namespace Telerik.CommonInstaller.Operations.Installation.Msi
{
    public class MsiInstallationOperationStartInfo : MsiInstallationOperationStartInfoBase
    {
        public MsiInstallationOperationStartInfo(string operationTitle, string operationResourceName, string filePath, string arguments, HandleInstallerDialogDelegate handleInstallerDialog)
            : base(operationTitle, operationResourceName, arguments, handleInstallerDialog)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Copy constructor that also copies the Tag; the repair start info builds on it.
        /// </summary>
        protected MsiInstallationOperationStartInfo(MsiInstallationOperationStartInfo startInfo)
            : this(startInfo.OperationTitle, startInfo.OperationResourceName, startInfo.FilePath, startInfo.Arguments, startInfo.HandleInstallerDialog)
        {
            this.Tag = startInfo.Tag;
        }

        public string FilePath { get; private set; }

        /// <summary>
        /// Because the base hash also includes the runtime type name, an install and a repair of
        /// the same file stay distinct.
        /// </summary>
        protected override string Target
        {
            get { return this.FilePath; }
        }

        public override MsiOperationInfo CreateMsiOperationInfo()
        {
            return new MsiInstallationInfo(this.FilePath, this.Arguments);
        }
    }
}
