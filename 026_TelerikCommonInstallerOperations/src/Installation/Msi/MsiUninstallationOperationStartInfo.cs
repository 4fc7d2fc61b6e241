/*
 * Describes removing an installed product by its product code instead of a file. The code's string
 * form is the Target, so two uninstalls of the same product are one run whatever their arguments.
 * CreateMsiOperationInfo passes code and arguments to an MsiUninstallationInfo.
 */
using System;
using Telerik.CommonInstaller.Installation.Msi;
using Telerik.CommonInstaller.Operations.Helpers;

namespace Telerik.CommonInstaller.Operations.Installation.Msi
{
    public class MsiUninstallationOperationStartInfo : MsiInstallationOperationStartInfoBase
    {
        public MsiUninstallationOperationStartInfo(string operationTitle, string operationResourceName, Guid productCode, string arguments, HandleInstallerDialogDelegate handleInstallerDialog)
            : base(operationTitle, operationResourceName, arguments, handleInstallerDialog)
        {
            this.ProductCode = productCode;
        }

        public Guid ProductCode { get; private set; }

        protected override string Target
        {
            get { return this.ProductCode.ToString(); }
        }

        public override MsiOperationInfo CreateMsiOperationInfo()
        {
            return new MsiUninstallationInfo(this.ProductCode, this.Arguments);
        }
    }
}
