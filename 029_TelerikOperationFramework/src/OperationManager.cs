/*
 * Turns groups of start infos with declared dependencies into sequences, and reuses one
 * ObservableOperation whenever an equal start info is already queued. QueuedOperations maps start
 * infos to live operations; SharedOperations counts how many sequences hold an operation once it
 * is shared. Each sequence reports cancelling and finishing through events; the handlers either
 * give up a share or cancel the operation and drop it from both maps. Locks are always taken on
 * QueuedOperations before SharedOperations.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.OperationFramework
{
    public class OperationManager
    {
        /// <summary>
        /// Keyed by the start info's own equality, so infos that a subclass considers equal map to
        /// one operation.
        /// </summary>
        protected Dictionary<OperationStartInfoBase, ObservableOperation> QueuedOperations { get; private set; }
        /// <summary>
        /// Holds an entry only while two or more sequences hold the operation, and the value is the
        /// number of holders.
        /// </summary>
        protected Dictionary<ObservableOperation, int> SharedOperations { get; set; }

        public OperationManager()
        {
            this.QueuedOperations = new Dictionary<OperationStartInfoBase, ObservableOperation>();
            this.SharedOperations = new Dictionary<ObservableOperation, int>();
        }

        public IOperationSequenceCookie QueueSequence(IOperationInfoDependencies operationInfos)
        {
            var operations = new Dictionary<OperationStartInfoBase, ObservableOperation>();
            foreach (var operationInfo in operationInfos)
            {
                var operation = this.GetOperation(operationInfo);
                // Two equal infos in one operationInfos make Add throw ArgumentException, after
                // GetOperation has already counted the second one as a share.
                operations.Add(operationInfo, operation);
            }

            var sequence = new OperationSequence(new OperationDependencies(operationInfos, operations));
            // The manager learns about cancels and finishes only through these two events.
            sequence.OperationCancelling += this.Operation_Cancelling;
            sequence.OperationFinished += this.Operation_Finished;

            return sequence.GetCookie();
        }

        protected void CancelOperation(ObservableOperation operation)
        {
            lock (this.QueuedOperations)
            lock (this.SharedOperations)
            {
                // A shared operation is not cancelled here; the cancelling sequence just gives up
                // its share. Example: A held by two sequences has count 2; the first cancel drops
                // it to 1 and removes the entry, and the second cancel finds no entry and cancels
                // A.
                if (this.SharedOperations.ContainsKey(operation))
                {
                    this.DecrementSharedOperationsCount(operation);
                    return;
                }

                lock (operation.Operation) 
                {
                    operation.Operation.CancelAsync();
                }
                
                // RemoveOperation takes both locks again while they are held here, which Monitor
                // allows on the same thread.
                this.RemoveOperation(operation);
            }
        }

        protected ObservableOperation GetOperation(OperationStartInfoBase operationInfo)
        {
            lock (this.QueuedOperations)
            {
                ObservableOperation observableOperation;
                if (this.QueuedOperations.ContainsKey(operationInfo))
                {
                    observableOperation = this.QueuedOperations[operationInfo];
                    // The start info is already queued, so the existing operation is returned and
                    // its share count raised instead of building a second one.
                    this.IncrementSharedOperationsCount(observableOperation);
                    return observableOperation;
                }

                var operation = this.CreateOperation(operationInfo);
                var operationStateCookie = this.CreateOperationStateCookie(operationInfo.OperationTitle, operation);
                // The info's Tag is copied so observers of the cookie can reach it.
                operationStateCookie.Tag = operationInfo.Tag;
                observableOperation = new ObservableOperation(operation, operationStateCookie);
                this.QueuedOperations.Add(operationInfo, observableOperation);

                return observableOperation;
            }
        }

        /// <summary>
        /// Virtual so derived managers can build operations and cookies differently; the defaults
        /// defer to the start info and the operation.
        /// </summary>
        protected virtual OperationBase CreateOperation(OperationStartInfoBase operationStartInfo)
        {
            return operationStartInfo.CreateOperation();
        }

        protected virtual IOperationStateCookie CreateOperationStateCookie(string operationTitle, OperationBase operation)
        {
            return operation.CreateCookie(operationTitle);
        }

        protected void RemoveFromQueuedOperations(ObservableOperation observableOperation)
        {
            lock (this.QueuedOperations)
            {
                // Keys are collected first because removing from a Dictionary while enumerating it
                // throws InvalidOperationException.
                var keysForRemoval = new List<OperationStartInfoBase>();
                foreach (var kvp in this.QueuedOperations.Where(kvp => kvp.Value == observableOperation))
                {
                    keysForRemoval.Add(kvp.Key);
                }

                foreach (var key in keysForRemoval)
                {
                    this.QueuedOperations.Remove(key);
                }
            }
        }

        protected void IncrementSharedOperationsCount(ObservableOperation operation)
        {
            lock (this.SharedOperations)
            {
                // The first share creates the entry at 1 and then increments it, so the count
                // starts at 2: the original holder plus the new one.
                if (!this.SharedOperations.ContainsKey(operation))
                {
                    this.SharedOperations.Add(operation, 1);
                }

                this.SharedOperations[operation]++;
            }
        }

        protected void DecrementSharedOperationsCount(ObservableOperation operation)
        {
            lock (this.SharedOperations)
            {
                if (this.SharedOperations.ContainsKey(operation))
                {
                    this.SharedOperations[operation]--;
                    // At 1 only one holder is left, so the entry is dropped and that holder's
                    // later cancel really cancels the operation.
                    if (this.SharedOperations[operation] == 1)
                    {
                        this.SharedOperations.Remove(operation);
                    }
                }
            }
        }

        private void Operation_Finished(object sender, OperationEventArgs e)
        {
            // A finished operation leaves both maps whatever its share count, so an equal start
            // info queued later creates a fresh operation.
            this.RemoveOperation(e.Operation);
        }

        private void Operation_Cancelling(object sender, OperationEventArgs e)
        {
            this.CancelOperation(e.Operation);
        }

        private void RemoveOperation(ObservableOperation observableOperation)
        {
            this.RemoveFromQueuedOperations(observableOperation);
            this.RemoveFromSharedOperations(observableOperation);
        }

        private void RemoveFromSharedOperations(ObservableOperation observableOperation)
        {
            lock (this.SharedOperations)
            {
                this.SharedOperations.Remove(observableOperation);
            }
        }
    }
}
