/*
 * Runs an executable installation with two caller-supplied callbacks around its work. The start
 * callback fires before the base start logic, and the end callback fires after the base finish
 * logic.
 */
using System;
using Telerik.CommonInstaller.Operations.Installation.Exe;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    class MeasuredExeInstallationOperation: ExeInstallationOperation
    {
        private readonly Action markStart;
        private readonly Action markEnd;

        public MeasuredExeInstallationOperation(MeasuredExeInstallationOperationStartInfo startInfo)
            : base(startInfo)
        {
            markStart = startInfo.MarkStart;
            markEnd = startInfo.MarkEnd;
        }

        protected override void OnStartWork()
        {
            markStart();
            base.OnStartWork();
        }

        protected override void OnFinishWork()
        {
            // Base finishing runs first, so the measured span includes its cleanup before the end
            // mark fires.
            base.OnFinishWork();
            markEnd();
        }
    }
}
