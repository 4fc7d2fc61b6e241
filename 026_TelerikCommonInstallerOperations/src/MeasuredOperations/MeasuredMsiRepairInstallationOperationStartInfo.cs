/*
 * Start info for an MSI repair that keeps the copied repair settings but builds the same measured
 * operation as a plain installation, so the repair's start, end and failure reach the given
 * measuring helper.
 */
using Telerik.CommonInstaller.Operations.Installation.Msi;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    public class MeasuredMsiRepairInstallationOperationStartInfo : MsiRepairInstallationOperationStartInfo
    {
        public MeasuredMsiRepairInstallationOperationStartInfo(MsiRepairInstallationOperationStartInfo startInfo, IMeasureInstallation measureInstallation)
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
