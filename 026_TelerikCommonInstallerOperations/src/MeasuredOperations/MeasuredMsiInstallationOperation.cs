/*
 * Reports the timing and outcome of an MSI installation to an IMeasureInstallation helper.
 * MarkStart runs before the base work begins. On success, cancel or failure the base handler runs
 * first, and MarkEnd then reports the matching status. A failure also passes its error details to
 * MarkFailure just before that end.
 */
using Telerik.CommonInstaller.Operations.Installation.Msi;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    internal class MeasuredMsiInstallationOperation : MsiInstallationOperation
    {
        private readonly IMeasureInstallation measureInstallation;

        public MeasuredMsiInstallationOperation(MsiInstallationOperationStartInfoBase startInfo, IMeasureInstallation measureInstallation)
            : base(startInfo)
        {
            this.measureInstallation = measureInstallation;
        }

        protected override void OnStartWork()
        {
            this.measureInstallation.MarkStart();
            base.OnStartWork();
        }

        protected override void OnFinishWork()
        {
            base.OnFinishWork();
            this.measureInstallation.MarkEnd(MeasuredInstallationStatus.Success);
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            this.measureInstallation.MarkEnd(MeasuredInstallationStatus.Canceled);
        }

        protected override void OnFail(ErrorDetails errorDetails)
        {
            base.OnFail(errorDetails);
            // The details are recorded before MarkEnd, so the helper has them when the failed end
            // is reported.
            this.measureInstallation.MarkFailure(errorDetails);
            this.measureInstallation.MarkEnd(MeasuredInstallationStatus.Failure);
        }
    }
}
