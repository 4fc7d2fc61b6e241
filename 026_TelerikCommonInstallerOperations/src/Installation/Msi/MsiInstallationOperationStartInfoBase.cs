using Telerik.CommonInstaller.Installation.Msi;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.OperationFramework;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.Installation.Msi
{
    /// <summary>
    /// A Windows Installer run: the subclasses say what is run (install, repair or uninstall) on
    /// which package or product; two start infos of the same kind on the same target are the same run.
    /// </summary>
    public abstract class MsiInstallationOperationStartInfoBase : OperationStartInfoBase
    {
        protected MsiInstallationOperationStartInfoBase(string operationTitle, string operationResourceName, string arguments, HandleInstallerDialogDelegate handleInstallerDialog)
            : base(operationTitle, operationResourceName)
        {
            this.Arguments = arguments;
            this.HandleInstallerDialog = handleInstallerDialog;
        }

        public string Arguments { get; private set; }

        public HandleInstallerDialogDelegate HandleInstallerDialog { get; private set; }

        protected abstract string Target { get; }

        public abstract MsiOperationInfo CreateMsiOperationInfo();

        protected override OperationBase CreateOperation()
        {
            return new MsiInstallationOperation(this);
        }

        protected override bool EqualTo(object obj)
        {
            return obj != null && obj.GetType() == this.GetType() && obj.GetHashCode() == this.GetHashCode();
        }

        protected override int GenerateHashCode()
        {
            return string.Concat(this.GetType().Name, " ", this.Target).GetHashCode();
        }
    }
}
