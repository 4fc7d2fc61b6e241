/*
 * Event arguments that carry a single OperationResult, set once in the constructor and read-only
 * to handlers.
 */
using System;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class OperationResultEventArgs : EventArgs
    {
        public OperationResultEventArgs(OperationResult operationResult)
        {
            this.OperationResult = operationResult;
        }

        public OperationResult OperationResult { get; private set; }
    }
}
