/*
 * Filters a fixed list of subscriptions by expiration status for display. It builds five filters,
 * each a set of ExpirationStatus flags. A subscription matches a filter when every flag of its own
 * status is also set in the filter's status. All five filters get a count of matching
 * subscriptions, but only three can be selected; the other two serve as aggregates, such as the
 * page's high-priority renewal check. Selecting a filter rebuilds the observable
 * FilteredSubscriptions collection and updates HasSubscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class SubscriptionsViewModel : ViewModelBase
    {
        private readonly IList<Subscription> subscriptions;
        /// <summary>
        /// Holds all five filters so each one gets a count; expirationFilters is the selectable
        /// subset.
        /// </summary>
        private readonly IList<SubscriptionExpirationFilter> allExpirationFilters = new List<SubscriptionExpirationFilter>();
        private readonly IList<SubscriptionExpirationFilter> expirationFilters = new List<SubscriptionExpirationFilter>();
        /// <summary>
        /// The same instance is cleared and refilled on each selection, so bindings to it stay
        /// attached across filter changes.
        /// </summary>
        private readonly ObservableCollection<Subscription> filteredSubscriptions = new ObservableCollection<Subscription>();

        private SubscriptionExpirationFilter selectedExpirationFilter;
        private bool hasSubscriptions;

        public SubscriptionsViewModel(IList<Subscription> subscriptions)
        {
            this.subscriptions = subscriptions;

            this.AllSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.Active | ExpirationStatus.Expiring | ExpirationStatus.High | ExpirationStatus.Renewal);
            this.ExpiringSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.Expiring);
            this.ExpiredSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.High | ExpirationStatus.Renewal);
            this.HighPriorityRenewalSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.Expiring | ExpirationStatus.High);
            this.RenewalSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.Expiring | ExpirationStatus.High | ExpirationStatus.Renewal);

            this.allExpirationFilters.Add(this.AllSubscriptionsFilter);
            this.allExpirationFilters.Add(this.ExpiringSubscriptionsFilter);
            this.allExpirationFilters.Add(this.ExpiredSubscriptionsFilter);
            this.allExpirationFilters.Add(this.HighPriorityRenewalSubscriptionsFilter);
            this.allExpirationFilters.Add(this.RenewalSubscriptionsFilter);

            // Drops the two filters whose status equals the renewal and high-priority renewal
            // masks, leaving All, Expiring and Expired in that order.
            this.expirationFilters = this.allExpirationFilters.Where(ef => ef.Status != (ExpirationStatus.Expiring | ExpirationStatus.High | ExpirationStatus.Renewal) && ef.Status != (ExpirationStatus.Expiring | ExpirationStatus.High)).ToList();

            // Must come after subscriptions is assigned, because the setter filters them. The
            // field starts null, so this first assignment always triggers a refresh. Index 0 is
            // AllSubscriptionsFilter.
            this.SelectedExpirationFilter = this.ExpirationFilters[0];
            
            this.RefreshExpirationFiltersCount();
        }

        public SubscriptionExpirationFilter AllSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter ExpiringSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter ExpiredSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter HighPriorityRenewalSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter RenewalSubscriptionsFilter { get; private set; }

        public IList<SubscriptionExpirationFilter> ExpirationFilters
        {
            get { return this.expirationFilters; }
        }

        public SubscriptionExpirationFilter SelectedExpirationFilter
        {
            get { return this.selectedExpirationFilter; }

            set
            {
                // Reselecting the current filter skips both the rebuild and the change
                // notification.
                if (this.selectedExpirationFilter == value)
                {
                    return;
                }

                this.selectedExpirationFilter = value;
                this.RefreshFilteredSubscriptions();

                this.RaisePropertyChanged("SelectedExpirationFilter");
            }
        }

        public ObservableCollection<Subscription> FilteredSubscriptions
        {
            get { return this.filteredSubscriptions; }
        }

        public bool HasSubscriptions
        {
            get { return this.hasSubscriptions; }

            set
            {
                if (this.hasSubscriptions != value)
                {
                    this.hasSubscriptions = value;
                    this.RaisePropertyChanged("HasSubscriptions");
                }
            }
        }

        /// <summary>
        /// Runs only from the constructor, so later changes to the subscription list are not
        /// reflected in the counts. Example: a single subscription with status High counts 1 for
        /// All, Expired, HighPriorityRenewal and Renewal, and 0 for Expiring.
        /// </summary>
        private void RefreshExpirationFiltersCount()
        {
            foreach (var expirationFilter in this.allExpirationFilters)
            {
                expirationFilter.Count = this.subscriptions.Count(s => expirationFilter.Status.HasFlag(s.ExpirationStatus));
            }
        }

        /// <summary>
        /// Uses the same flag test as the counts, so the number of items shown matches the selected
        /// filter's Count.
        /// </summary>
        private void RefreshFilteredSubscriptions()
        {
            this.filteredSubscriptions.Clear();

            foreach (var subscription in this.subscriptions)
            {
                if (this.SelectedExpirationFilter.Status.HasFlag(subscription.ExpirationStatus))
                {
                    this.filteredSubscriptions.Add(subscription);
                }
            }

            // Lets the view switch to an empty state when no subscription matches the selected
            // filter.
            this.HasSubscriptions = this.FilteredSubscriptions.Count > 0;
        }
    }
}
