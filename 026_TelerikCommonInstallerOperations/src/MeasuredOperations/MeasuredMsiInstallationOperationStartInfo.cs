using Telerik.CommonInstaller.Operations.Installation.Msi;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    /// <summary>
    /// The same installation as the start info it copies, with its start, end and failure reported
    /// through the measuring helper.
    /// </summary>
    public class MeasuredMsiInstallationOperationStartInfo : MsiInstallationOperationStartInfo
    {
        public MeasuredMsiInstallationOperationStartInfo(MsiInstallationOperationStartInfo startInfo, IMeasureInstallation measureInstallation)
            : base(startInfo)
        {
            this.MeasureInstallation = measureInstallation;
        }

        public IMeasureInstallation MeasureInstallation { get; private set; }

        protected override OperationBase CreateOperation()
        {
            return new MeasuredMsiInstallationOperation(this, this.MeasureInstallation);
        }
    }
}
