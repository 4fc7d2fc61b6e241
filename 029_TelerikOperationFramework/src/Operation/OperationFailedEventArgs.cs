/*
 * Event data for OperationBase.Failed, carrying the same ErrorDetails passed to the OnFail hook.
 */
using System;

namespace Telerik.OperationFramework.Operation
{
    public class OperationFailedEventArgs : EventArgs
    {
        public OperationFailedEventArgs(ErrorDetails error)
        {
            this.ErrorDetails = error;
        }

        public ErrorDetails ErrorDetails
        {
            get;
            private set;
        }
    }
}
