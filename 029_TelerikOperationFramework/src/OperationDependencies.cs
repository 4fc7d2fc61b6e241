/*
 * Tracks, for one queued sequence, which operations wait on which others and decides which may
 * start now. At construction, dependencies are resolved from start infos to shared
 * ObservableOperation instances and are also recorded in the process-wide
 * OperationDependenciesRepository, where sequences that share an operation merge their lists. On
 * the first call to GetOperationsReadyToStart, the local lists are replaced by the merged
 * repository lists. Operations from other sequences that these depend on are also pulled in, so
 * the set can grow after construction. Remove drops an entry by reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;

namespace Telerik.OperationFramework
{
    class OperationDependencies : IOperationDependencies, IEnumerable<ObservableOperation>
    {
        readonly OperationDependenciesRepository operationDependenciesRepository;
        /// <summary>
        /// Each entry pairs an operation with the operations it waits for; a list of pairs lets an
        /// entry be replaced by index.
        /// </summary>
        List<KeyValuePair<ObservableOperation, IEnumerable<ObservableOperation>>> operationDependencies;
        /// <summary>
        /// Makes the cross-sequence merge run once, at the first readiness query rather than in the
        /// constructor, so repository additions made by sequences queued before that call are
        /// included.
        /// </summary>
        bool reinitialized = false;

        public OperationDependencies(IOperationInfoDependencies operationInfos, Dictionary<OperationStartInfoBase, ObservableOperation> operations)
        {
            this.operationDependencies = new List<KeyValuePair<ObservableOperation, IEnumerable<ObservableOperation>>>();
            this.operationDependenciesRepository = OperationDependenciesRepository.Instance;
            this.Initialize(operationInfos, operations);
        }

        public int OperationCount
        {
            get { return this.operationDependencies.Count; }
        }

        public HashSet<ObservableOperation> GetOperationsReadyToStart()
        {
            if (!this.reinitialized) 
            {
                this.AddCrossActionDependencies();
                this.AddCrossActionOperations();
                this.reinitialized = true;
            }

            // An operation that is already Running is returned too, as is a Pending one whose
            // dependencies have all ended; each call builds a fresh set.
            return new HashSet<ObservableOperation>(this.operationDependencies.Where(kvp => this.IsOperationReadyToStart(kvp)).Select(kvp => kvp.Key));
        }

        public void Remove(ObservableOperation observableOperation)
        {
            // Removes only this operation's own entry; other entries still list it as a
            // dependency, and its cookie state still decides whether they are ready.
            this.operationDependencies.RemoveAll(kvp => kvp.Key == observableOperation);
        }

        public IEnumerable<IOperationStateCookie> GetCookies()
        {
            // Before the first readiness query this yields only this sequence's cookies;
            // afterwards it also includes pulled-in operations.
            return this.operationDependencies.Select(kvp => kvp.Key.Cookie);
        }

        public IEnumerator<ObservableOperation> GetEnumerator()
        {
            foreach (var kvp in this.operationDependencies)
            {
                yield return kvp.Key;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private void Initialize(IOperationInfoDependencies operationInfos, Dictionary<OperationStartInfoBase, ObservableOperation> operations)
        {
            foreach (var operationInfo in operationInfos)
            {
                // Lookups use the start info's Equals and GetHashCode overrides; an info missing
                // from operations throws KeyNotFoundException.
                var operation = operations[operationInfo];
                var dependentOperations = this.GetSequenceDependencies(operationInfo, operationInfos, operations);
                var kvp = new KeyValuePair<ObservableOperation, IEnumerable<ObservableOperation>>(operation, dependentOperations);
                this.operationDependencies.Add(kvp);
                // If the operation is new to the repository, this same list object is stored
                // there, so later merges from other sequences show up here; otherwise the entries
                // are merged into the existing list.
                this.operationDependenciesRepository.Add(operation, dependentOperations);
            }
        }

        private void AddCrossActionDependencies()
        {
            int count = this.operationDependencies.Count;

            for (int i = 0; i < count; i++)
            {
                var kvp = this.operationDependencies[i];
                // The repository list is the union of the dependencies every sequence declared for
                // this operation, so it replaces the local one.
                var dependentOperations = this.operationDependenciesRepository[kvp.Key];
                var newKvp = new KeyValuePair<ObservableOperation, IEnumerable<ObservableOperation>>(kvp.Key, dependentOperations);
                this.operationDependencies[i] = newKvp;
            }
        }

        private void AddCrossActionOperations()
        {
            var dependencies = this.operationDependencies.SelectMany(x => x.Value).ToList();
            this.AddCrossActionOperationsRecursive(dependencies);
        }

        private void AddCrossActionOperationsRecursive(IList<ObservableOperation> dependencies)
        {
            foreach (var dependency in dependencies)
            {
                if (!this.operationDependencies.Any(x => x.Key == dependency))
                {
                    // Adding the entry before recursing lets the Any check stop repeats and
                    // cycles. Example: if A depends on X from another sequence, and X depends on
                    // Y, both X and Y get entries with their repository lists.
                    this.operationDependencies.Add(new KeyValuePair<ObservableOperation, IEnumerable<ObservableOperation>>(dependency, this.operationDependenciesRepository[dependency]));
                    this.AddCrossActionOperationsRecursive(this.operationDependenciesRepository[dependency]);
                }
            }
        }

        private List<ObservableOperation> GetSequenceDependencies(OperationStartInfoBase operationInfo, IOperationInfoDependencies operationInfos, Dictionary<OperationStartInfoBase, ObservableOperation> operations)
        {
            List<ObservableOperation> dependecies = new List<ObservableOperation>();

            foreach (var info in operationInfos.GetDependencies(operationInfo))
            {
                var operation = operations[info];
                dependecies.Add(operation);
            }

            return dependecies;
        }

        private bool IsOperationReadyToStart(KeyValuePair<ObservableOperation, IEnumerable<ObservableOperation>> operation)
        {
            if (operation.Value == null)
            {
                return true;
            }

            if (operation.Key.Cookie.OperationState == OperationState.Running)
            {
                return true;
            }

            foreach (var dependency in operation.Value)
            {
                // Completed, Cancelled and Failed all count as ended, so a failed dependency does
                // not block its dependents, while one Pending, Suspended or Running dependency
                // does. Example: A waits on B; A is not ready while B is Running, and is ready
                // once B has Failed.
                if (dependency.Cookie.OperationState != OperationState.Completed &&
                    dependency.Cookie.OperationState != OperationState.Cancelled &&
                    dependency.Cookie.OperationState != OperationState.Failed)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
