/*
 * Mirrors one operation's lifecycle as an observable OperationState and progress value. The
 * constructor subscribes to the operation's events, and each handler sets the matching state.
 * Every state or progress assignment raises the matching change event. The cookie starts Pending
 * with the operation's initial progress. On Completed, Failed or Cancelled it unsubscribes, so
 * later events from the operation leave it unchanged.
 */
using System;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.OperationFramework
{
    public class OperationStateCookie : IOperationStateCookie
    {
        private OperationBase operation;
        private string operationTitle;

        private EventHandler operationStateChanged;
        /// <summary>
        /// The explicit accessors forward to the private delegate fields that the Raise methods
        /// invoke.
        /// </summary>
        public event EventHandler OperationStateChanged
        {
            add
            {
                this.operationStateChanged += value;
            }
            remove
            {
                this.operationStateChanged -= value;
            }
        }

        private EventHandler operationProgressChanged;
        public event EventHandler OperationProgressChanged
        {
            add
            {
                this.operationProgressChanged += value;
            }
            remove
            {
                this.operationProgressChanged -= value;
            }
        }

        private OperationProgress operationProgress;
        private OperationState operationStage;

        public OperationStateCookie(string operationTitle, OperationBase operation)
        {
            this.operation = operation;
            // Assigned to the field, not the property, so no progress event fires during
            // construction.
            this.operationProgress = operation.InitialProgress;
            this.operationTitle = operationTitle;
            this.Subscribe();
            this.OperationState = OperationState.Pending;
        }

        public virtual OperationState OperationState
        {
            get
            {
                return this.operationStage;
            }
            // The event fires on every assignment, even when the new state equals the old one; the
            // setter is public and virtual, so code outside the cookie can set it too.
            set
            {
                this.operationStage = value;
                this.RaiseOperationStateChanged();
            }
        }

        public OperationProgress OperationProgress 
        {
            get { return this.operationProgress; }
            private set
            {
                this.operationProgress = value;
                this.RaiseOperationProgressChanged();
            }
        }
        
        /// <summary>
        /// Set only by a Failed event; otherwise it stays null.
        /// </summary>
        public ErrorDetails ErrorDetails { get; private set; }

        public string OperationTitle
        {
            get { return this.operationTitle; }
        }

        public object Tag { get; set; }
        
        protected OperationBase Operation
        {
            get { return this.operation; }
        }

        private void Subscribe()
        {
            this.operation.Started += this.Operation_Started;
            this.operation.Suspended += this.Operation_Suspended;
            this.operation.Completed += this.Operation_Completed;
            this.operation.Cancelled += this.Operation_Canceled;
            this.operation.Failed += this.Operation_Failed;
            this.operation.ProgressChanged += Operation_ProgressChanged;
        }

        private void Unsubscribe()
        {
            this.operation.Started -= this.Operation_Started;
            this.operation.Suspended -= this.Operation_Suspended;
            this.operation.Completed -= this.Operation_Completed;
            this.operation.Cancelled -= this.Operation_Canceled;
            this.operation.Failed -= this.Operation_Failed;
            this.operation.ProgressChanged -= Operation_ProgressChanged;
        }

        private void Operation_Started(object sender, EventArgs e)
        {
            this.OperationState = OperationState.Running;
        }

        private void Operation_Suspended(object sender, EventArgs e)
        {
            this.OperationState = OperationState.Suspended;
        }

        private void Operation_Completed(object sender, EventArgs e)
        {
            this.OperationState = OperationState.Completed;
            // After unsubscribing, a later event such as Started cannot move a finished cookie
            // back to another state.
            this.Unsubscribe();
        }

        private void Operation_Failed(object sender, OperationFailedEventArgs e)
        {
            // Stored before the state changes, so handlers that react to Failed can already read
            // ErrorDetails.
            this.ErrorDetails = e.ErrorDetails;
            this.OperationState = OperationState.Failed;
            this.Unsubscribe();
        }

        private void Operation_Canceled(object sender, EventArgs e)
        {
            this.OperationState = OperationState.Cancelled;
            this.Unsubscribe();
        }

        private void Operation_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.OperationProgress = e.Progress;
        }

        private void RaiseOperationProgressChanged()
        {
            if (this.operationProgressChanged != null)
            {
                this.operationProgressChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseOperationStateChanged()
        {
            if (this.operationStateChanged != null)
            {
                this.operationStateChanged(this, EventArgs.Empty);
            }
        }
    }
}
