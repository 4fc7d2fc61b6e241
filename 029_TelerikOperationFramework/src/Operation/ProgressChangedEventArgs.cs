/*
 * Event data for OperationBase.ProgressChanged, wrapping the OperationProgress passed to
 * OnProgressChanged.
 */
using System;

namespace Telerik.OperationFramework.Operation
{
    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(OperationProgress progress)
        {
            this.Progress = progress;
        }

        public OperationProgress Progress
        {
            get;
            private set;
        }
    }
}
