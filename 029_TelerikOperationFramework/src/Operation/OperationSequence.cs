/*
 * Drives a set of dependent operations. Start asks the dependency set which operations are ready,
 * starts the pending ones and subscribes to each cookie's state changes. When an operation
 * completes, it is removed from the set and the next ready operations are handled. A cancellation
 * or failure also sets cancellationPending; from then on, each newly reached operation is reported
 * through OperationCancelling instead of being started. This class never calls CancelAsync itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.OperationFramework.Operation
{
    internal class OperationSequence
    {
        private readonly IOperationDependencies operationDependencies;
        /// <summary>
        /// Every operation ever handed to HandleOperation. Nothing is removed, so an operation that
        /// shows up as ready again is not handled twice.
        /// </summary>
        private readonly HashSet<ObservableOperation> startedOperations;
        /// <summary>
        /// Once true it stays true; set by CancelSequence or by any operation ending Cancelled or
        /// Failed.
        /// </summary>
        private bool cancellationPending;

        /// <summary>
        /// Rejects a null dependency set and one with zero operations.
        /// </summary>
        public OperationSequence(IOperationDependencies operationDependencies)
        {
            this.operationDependencies = operationDependencies;
            if (this.operationDependencies == null)
            {
                throw new ArgumentNullException("operations");
            }

            if (this.operationDependencies.OperationCount == 0)
            {
                throw new ArgumentException("operations");
            }

            this.startedOperations = new HashSet<ObservableOperation>();
        }

        public event EventHandler<OperationEventArgs> OperationCancelling;
        public event EventHandler<OperationEventArgs> OperationFinished;

        /// <summary>
        /// Copies the current cookies into a list; operations removed later remain in that list.
        /// </summary>
        public IOperationSequenceCookie GetCookie()
        {
            return new OperationSequenceCookie(this.operationDependencies.GetCookies().ToList(), this);
        }

        internal void Start()
        {
            this.HandleOperationsReadyToStart();
        }

        /// <summary>
        /// The flag is set first so operations reached afterwards are reported instead of started;
        /// then every operation already started is reported.
        /// </summary>
        internal void CancelSequence()
        {
            this.cancellationPending = true;
            this.CancelCurrentOperations();
        }

        private void CancelCurrentOperations()
        {
            foreach (ObservableOperation currentOperationView in this.GetCurrentOperations())
            {
                this.OnOperationCancelling(currentOperationView);
            }
        }

        /// <summary>
        /// Returns a copy so the caller's loop survives startedOperations growing while handlers
        /// run; it includes operations that already finished.
        /// </summary>
        private IEnumerable<ObservableOperation> GetCurrentOperations()
        {
            return this.startedOperations.ToArray();
        }

        private void HandleOperation(ObservableOperation observableOperation)
        {
            // Locks on the operation object so the state read and the reaction to it form one step
            // against other code locking that operation.
            lock (observableOperation.Operation)
            {
                OperationState state = observableOperation.Cookie.OperationState;
                switch (state)
                {
                    case OperationState.Pending:
                        // Subscribed before StartAsync so a state change raised while starting
                        // still reaches CurrentOperationStateChanged.
                        this.Subscribe(observableOperation);
                        if (this.cancellationPending)
                        {
                            this.OnOperationCancelling(observableOperation);
                        }
                        else
                        {
                            observableOperation.Operation.StartAsync();
                        }

                        break;
                    case OperationState.Suspended:
                    // Already active: the sequence only observes it, or reports it for
                    // cancellation.
                    case OperationState.Running:
                        this.Subscribe(observableOperation);
                        if (this.cancellationPending)
                        {
                            this.OnOperationCancelling(observableOperation);
                        }

                        break;
                    case OperationState.Completed:
                    case OperationState.Cancelled:
                    // It finished before the sequence reached it, so it is dropped without
                    // subscribing or raising OperationFinished, and the ready set is checked
                    // again.
                    case OperationState.Failed:
                        this.operationDependencies.Remove(observableOperation);
                        this.HandleOperationsReadyToStart();
                        break;
                    // Reached only by a value outside the defined states.
                    default:
                        throw new InvalidOperationException(string.Format("Unexpected operation state: {0}", observableOperation.Cookie.OperationState.ToString())); 
                }
            }
        }

        /// <summary>
        /// Ready minus started gives the new ones. Example: ready {A,B} and started {A} handles
        /// only B. The whole ready set joins startedOperations before any is handled, so recursive
        /// calls from HandleOperation skip them.
        /// </summary>
        private void HandleOperationsReadyToStart()
        {
            HashSet<ObservableOperation> operationsReadyToStart = this.operationDependencies.GetOperationsReadyToStart();
            ObservableOperation[] operationsToStart = operationsReadyToStart.Except(this.startedOperations).ToArray();
            this.startedOperations.UnionWith(operationsReadyToStart);
            foreach (ObservableOperation operation in operationsToStart)
            {
                this.HandleOperation(operation);
            }
        }

        /// <summary>
        /// Pending, Suspended and Running changes are ignored; only the three finished states move
        /// the sequence on.
        /// </summary>
        private void CurrentOperationStateChanged(object sender, EventArgs e)
        {
            OperationStateCookie stateCookie = sender as OperationStateCookie;
            ObservableOperation currentOperationView = this.GetOperationByCookie(stateCookie);
            OperationState state = stateCookie.OperationState;
            switch (state)
            {
                case OperationState.Completed:
                    this.FinishOperation(currentOperationView);
                    this.HandleOperationsReadyToStart();
                    break;
                case OperationState.Cancelled:
                case OperationState.Failed:
                    // Only operations reached from now on are affected; ones already running are
                    // not reported here.
                    this.cancellationPending = true;
                    this.FinishOperation(currentOperationView);
                    this.HandleOperationsReadyToStart();
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes first so no more callbacks arrive from it, notifies listeners, then removes
        /// it before the caller recomputes ready operations.
        /// </summary>
        private void FinishOperation(ObservableOperation operation)
        {
            this.Unsubscribe(operation);
            this.OnOperationFinished(operation);
            this.operationDependencies.Remove(operation);
        }

        private void Unsubscribe(ObservableOperation operation)
        {
            operation.Cookie.OperationStateChanged -= this.CurrentOperationStateChanged;
        }

        private void Subscribe(ObservableOperation operation)
        {
            operation.Cookie.OperationStateChanged += this.CurrentOperationStateChanged;
        }

        private void OnOperationCancelling(ObservableOperation operation)
        {
            if (this.OperationCancelling != null)
            {
                this.OperationCancelling(this, new OperationEventArgs(operation));
            }
        }

        private void OnOperationFinished(ObservableOperation operation)
        {
            if (this.OperationFinished != null)
            {
                this.OperationFinished(this, new OperationEventArgs(operation));
            }
        }

        /// <summary>
        /// Searches the dependency set linearly, comparing cookies with ==; throws if the operation
        /// was already removed.
        /// </summary>
        private ObservableOperation GetOperationByCookie(OperationStateCookie cookie)
        {
            foreach (ObservableOperation operation in this.operationDependencies)
            {
                if (operation.Cookie == cookie)
                {
                    return operation;
                }
            }

            throw new InvalidOperationException("Operation not found.");
        }
    }
}
