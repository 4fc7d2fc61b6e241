/*
 * Add subscribes to three change events of an operation. Each event, like Add itself, calls the
 * virtual Update under a lock on the operation list, so subclasses recompute their figures one
 * change at a time. An operation equal to one already tracked is skipped, and no method here
 * removes an operation or unsubscribes from one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.ProgressTracking
{
    /// <summary>
    /// Follows a set of operations and reports their progress as one: the average of their percentages, each
    /// operation weighing the same.
    /// </summary>
    public class OperationTracker
    {
        private readonly List<OperationWrap> operations = new List<OperationWrap>();

        public event EventHandler ProgressChanged;

        public double ProgressPercentage { get; protected set; }

        protected IList<OperationWrap> Operations
        {
            get { return this.operations; }
        }

        public void Add(OperationWrap operation)
        {
            lock (this.operations)
            {
                // The duplicate check runs inside the lock, so two threads adding the same
                // operation cannot both pass it.
                if (operation.CheckForEqualOperation(this.operations))
                {
                    return;
                }

                this.operations.Add(operation);
                operation.ProgressPercentageChanged += this.Operation_Changed;
                operation.ProgressMessageChanged += this.Operation_Changed;
                operation.OperationStateChanged += this.Operation_Changed;
                // Update runs at once, so the new operation counts in the figures before any of
                // its events fire.
                this.Update(operation);
            }
        }

        protected static bool CheckIsFinished(OperationWrap operation)
        {
            return operation.OperationState == OperationState.Completed
                || operation.OperationState == OperationState.Failed
                || operation.OperationState == OperationState.Cancelled;
        }

        protected virtual void Update(OperationWrap changedOperation)
        {
            // For example, operations at 100, 50 and 0 percent give 50.
            this.ProgressPercentage = this.operations.Average(o => (double)o.ProgressPercentage);
            this.OnProgressChanged();
        }

        protected void OnProgressChanged()
        {
            var handler = this.ProgressChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void Operation_Changed(object sender, EventArgs e)
        {
            lock (this.operations)
            {
                // The lock keeps an update from one operation's event from interleaving with
                // another's or with Add.
                this.Update((OperationWrap)sender);
            }
        }
    }
}
