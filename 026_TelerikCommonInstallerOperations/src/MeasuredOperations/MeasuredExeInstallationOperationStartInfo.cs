/*
 * Builds the start info for a measured executable installation from an existing start info plus
 * start and end callbacks. Its factory method returns the measured operation, which copies both
 * callbacks when it is constructed.
 */
using System;
using Telerik.CommonInstaller.Operations.Installation.Exe;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    public class MeasuredExeInstallationOperationStartInfo: ExeInstallationOperationStartInfo
    {
        public MeasuredExeInstallationOperationStartInfo(ExeInstallationOperationStartInfo startInfo,
                                                         Action markStart,
                                                         Action markEnd)
            : base(startInfo)
        {
            MarkStart = markStart;
            MarkEnd = markEnd;
        }

        public Action MarkStart { get; private set; }
        public Action MarkEnd { get; private set; }

        /// <summary>
        /// The operation reads MarkStart and MarkEnd in its constructor. A null callback is not
        /// checked here and throws only when the operation starts or finishes.
        /// </summary>
        protected override OperationBase CreateOperation()
        {
            return new MeasuredExeInstallationOperation(this);
        }
    }
}
