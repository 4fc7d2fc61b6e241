/*
 * Process-wide singleton that maps each ObservableOperation to the operations it waits on, merged
 * across every sequence that queues it. The indexer and Add lock one static object. Entries are
 * only added or extended, never removed by this class. The indexer hands out the stored list
 * itself, so anyone holding it sees later merges.
 */
using System;
using System.Collections.Generic;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.OperationFramework
{
    public class OperationDependenciesRepository
    {
        /// <summary>
        /// Created eagerly in the static constructor, so Instance needs no lock.
        /// </summary>
        private static OperationDependenciesRepository instance;
        private static readonly object syncLock = new Object();
        private readonly Dictionary<ObservableOperation, IList<ObservableOperation>> dependencies;

        static OperationDependenciesRepository()
        {
            instance = new OperationDependenciesRepository();
        }

        private OperationDependenciesRepository()
        {
            this.dependencies = new Dictionary<ObservableOperation, IList<ObservableOperation>>();
        }

        public static OperationDependenciesRepository Instance
        {
            get
            {
                return instance;
            }
        }

        public IList<ObservableOperation> this[ObservableOperation operation]
        {
            get
            {
                lock (syncLock)
                {
                    // An operation that was never added causes an InvalidOperationException naming
                    // its title, not a KeyNotFoundException.
                    if (this.dependencies.ContainsKey(operation))
                    {
                        return this.dependencies[operation];
                    }
                }

                var operationTitle = operation.Cookie.OperationTitle;
                throw new InvalidOperationException(string.Format("The dependencies repository does not contain the specified operation: {0}", operationTitle));
            }
        }

        public void Add(ObservableOperation operation, IList<ObservableOperation> dependencies)
        {
            lock (syncLock)
            {
                // For an existing entry, each dependency not already present by reference is
                // appended, and the stored list object is kept. Example: stored [B] plus added [B,
                // C] gives [B, C].
                if (this.dependencies.ContainsKey(operation))
                {
                    foreach (var dependency in dependencies)
                    {
                        if (!this.dependencies[operation].Contains(dependency))
                        {
                            this.dependencies[operation].Add(dependency);
                        }
                    }

                    return;
                }

                this.dependencies.Add(operation, dependencies);
            }
        }

        public bool Contains(ObservableOperation operation)
        {
            // A null operation throws ArgumentNullException before the lookup.
            if (operation == null)
            {
                throw new ArgumentNullException("The input operation is null!");
            }

            return this.dependencies.ContainsKey(operation);
        }
    }
}
