/*
 * On each change, keeps RunningOperations in step with the operation's state and recounts the
 * finished operations. The message comes from the first running operation.
 * PendingProgressPercentageChanged is raised only when the pending share actually moves, and then
 * the base class averages the percentages and raises ProgressChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.ProgressTracking
{
    /// <summary>
    /// Follows the installations and removals: how many are done, which run now, and the share of the whole
    /// that is reached once the running ones end (the pending progress).
    /// </summary>
    public class InstallationOperationTracker : OperationTracker
    {
        public InstallationOperationTracker()
        {
            this.RunningOperations = new ObservableCollection<OperationWrap>();
        }

        public event EventHandler PendingProgressPercentageChanged;

        public ObservableCollection<OperationWrap> RunningOperations { get; private set; }

        public string ProgressMessage { get; private set; }

        public int TotalOperationsCount
        {
            get { return this.Operations.Count; }
        }

        public int CompletedOperationsCount { get; private set; }

        public double PendingProgressPercentage { get; private set; }

        protected override void Update(OperationWrap changedOperation)
        {
            // An operation joins the running list on its first Running report and leaves once it
            // is completed, failed or cancelled; repeated Running reports do not add it twice.
            if (changedOperation.OperationState == OperationState.Running && !this.RunningOperations.Contains(changedOperation))
            {
                this.RunningOperations.Add(changedOperation);
            }
            else if (CheckIsFinished(changedOperation) && this.RunningOperations.Contains(changedOperation))
            {
                this.RunningOperations.Remove(changedOperation);
            }

            this.CompletedOperationsCount = this.Operations.Count(CheckIsFinished);
            this.ProgressMessage = this.RunningOperations.Count > 0 ? this.RunningOperations[0].Title : string.Empty;

            // For example, 10 operations with 3 finished and 2 running give (3 + 2) * 100.0 / 10 =
            // 50. The count is not zero here, because Update runs only after Add has put an
            // operation in the list.
            var pendingProgressPercentage = (this.CompletedOperationsCount + this.RunningOperations.Count) * 100.0 / this.TotalOperationsCount;
            if (pendingProgressPercentage != this.PendingProgressPercentage)
            {
                this.PendingProgressPercentage = pendingProgressPercentage;
                var handler = this.PendingProgressPercentageChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }

            base.Update(changedOperation);
        }
    }
}
