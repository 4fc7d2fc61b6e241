/*
 * Event arguments carrying one OperationResult. The value is fixed at construction because the
 * setter is private, so handlers can read it but not replace it.
 */
using System;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class OperationResultEventArgs : EventArgs
    {
        public OperationResultEventArgs(OperationResult operationResult)
        {
            OperationResult = operationResult;
        }

        public OperationResult OperationResult { get; private set; }
    }
}
