/*
 * Event data naming the observable operation that an OperationSequence is reporting for
 * cancellation or has finished with.
 */
using System;

namespace Telerik.OperationFramework.Operation
{
    public class OperationEventArgs : EventArgs
    {
        private ObservableOperation operation;

        public OperationEventArgs(ObservableOperation operation)
        {
            this.operation = operation;
        }

        public ObservableOperation Operation
        {
            get
            {
                return this.operation;
            }
        }
    }
}
