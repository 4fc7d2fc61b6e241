/*
 * Temporarily disables items that depend on another item while it is active and re-enables them
 * when it becomes inactive. ResolveDependencies reads the item's IsActive flag and routes to
 * ApplyDependencies or ReleaseDependencies, which both scan the whole dependent list. A dictionary
 * shared by both records which dependents were disabled on behalf of which item. Only dependents
 * recorded for that item are re-enabled, so items that were already disabled beforehand stay
 * disabled.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Application.Dependencies
{
    public class DependencyResolver<T> where T : IDependent<T>
    {
        /// <summary>
        /// This sequence is enumerated anew on every apply or release, so a lazily built sequence
        /// is re-evaluated each time.
        /// </summary>
        private readonly IEnumerable<IDependent<T>> dependentItems;
        /// <summary>
        /// Keyed by the item that triggered the disabling; each list holds the dependents disabled
        /// on its behalf, without duplicates.
        /// </summary>
        private readonly Dictionary<IDependent<T>, IList<IDependent<T>>> registeredDependencies;

        public DependencyResolver(IEnumerable<IDependent<T>> dependentItems)
        {
            this.dependentItems = dependentItems;
            this.registeredDependencies = new Dictionary<IDependent<T>, IList<IDependent<T>>>();
        }

        public void ResolveDependencies(T item)
        {
            if (item.IsActive)
            {
                this.ApplyDependencies(item);
                return;
            }

            this.ReleaseDependencies(item);
        }

        protected virtual void ApplyDependencies(T item)
        {
            foreach (var dependentItem in this.dependentItems)
            {
                // Skipping dependents that are already disabled keeps them out of the record, so a
                // later release will not enable something this resolver never disabled.
                if (dependentItem.DependOn(item) && dependentItem.IsEnabled)
                {
                    dependentItem.Disable();
                    this.RegisterDependency(item, dependentItem);
                }
            }
        }

        protected virtual void ReleaseDependencies(T item)
        {
            foreach (var dependentItem in this.dependentItems)
            {
                // Both the dependency and a recorded entry are required, so only dependents
                // disabled for this particular item are re-enabled.
                if (dependentItem.DependOn(item) && this.IsDependencyRegistered(item, dependentItem))
                {
                    dependentItem.Enable();
                    this.UnregisterDependency(item, dependentItem);
                }
            }
        }

        private void RegisterDependency(IDependent<T> item, IDependent<T> dependentItem)
        {
            if (this.registeredDependencies.ContainsKey(item))
            {
                // Prevents a dependent from appearing twice when the same item is applied
                // repeatedly.
                if (!this.registeredDependencies[item].Contains(dependentItem))
                {
                    this.registeredDependencies[item].Add(dependentItem);
                }
            }
            else
            {
                this.registeredDependencies.Add(item, new List<IDependent<T>>() { dependentItem });
            }
        }

        private void UnregisterDependency(IDependent<T> item, IDependent<T> dependentItem)
        {
            if (this.registeredDependencies.ContainsKey(item))
            {
                this.registeredDependencies[item].Remove(dependentItem);
                // Removing a key once its list is empty keeps the dictionary free of empty lists,
                // so ContainsKey means at least one recorded dependent.
                if (this.registeredDependencies[item].Count == 0)
                {
                    this.registeredDependencies.Remove(item);
                }
            }
        }

        private bool IsDependencyRegistered(IDependent<T> item, IDependent<T> dependentItem)
        {
            if (!this.registeredDependencies.ContainsKey(item))
            {
                return false;
            }

            return this.registeredDependencies[item].Contains(dependentItem);
        }
    }
}
