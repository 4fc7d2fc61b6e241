/*
 * Builds a set of expiration-status filters over a fixed list of subscriptions, counts how many
 * subscriptions each filter matches, and keeps an observable collection of the subscriptions that
 * match the selected filter. The constructor creates all five filters, exposes only three for
 * selection, selects the first one and computes the counts once. After that, every change of
 * selection rebuilds the filtered collection in place and updates HasSubscriptions. Counts are
 * never recomputed after construction, so they reflect the list as it was then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class SubscriptionsViewModel : ViewModelBase
    {
        private readonly IList<Subscription> subscriptions;
        private readonly IList<SubscriptionExpirationFilter> allExpirationFilters = new List<SubscriptionExpirationFilter>();
        private readonly IList<SubscriptionExpirationFilter> expirationFilters = new List<SubscriptionExpirationFilter>();
        private readonly ObservableCollection<Subscription> filteredSubscriptions = new ObservableCollection<Subscription>();

        private SubscriptionExpirationFilter selectedExpirationFilter;
        private bool hasSubscriptions;

        public SubscriptionsViewModel(IList<Subscription> subscriptions)
        {
            this.subscriptions = subscriptions;
            this.AllSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.All);
            this.ExpiringSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.ExpiringUntilThreshold);
            this.ExpiredSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.Expired);
            this.HighPriorityRenewalSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.SuggestedForHighPriorityRenewal);
            this.RenewalSubscriptionsFilter = new SubscriptionExpirationFilter(ExpirationStatus.SuggestedForRenewal);

            this.allExpirationFilters.Add(AllSubscriptionsFilter);
            this.allExpirationFilters.Add(ExpiringSubscriptionsFilter);
            this.allExpirationFilters.Add(ExpiredSubscriptionsFilter);
            this.allExpirationFilters.Add(HighPriorityRenewalSubscriptionsFilter);
            this.allExpirationFilters.Add(RenewalSubscriptionsFilter);

            // The two renewal filters are left out of the selectable list but stay in
            // allExpirationFilters, so they still get counts. Where keeps insertion order, so the
            // list is All, ExpiringUntilThreshold, Expired.
            this.expirationFilters = allExpirationFilters.Where(ef => ef.Status != ExpirationStatus.SuggestedForRenewal && ef.Status != ExpirationStatus.SuggestedForHighPriorityRenewal).ToList();

            // This must come after the subscriptions and filters are assigned, because the setter
            // filters the list at once. Index 0 is the All filter.
            this.SelectedExpirationFilter = this.ExpirationFilters[0];
            RefreshExpirationFiltersCount();
        }

        public SubscriptionExpirationFilter AllSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter ExpiringSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter ExpiredSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter HighPriorityRenewalSubscriptionsFilter { get; private set; }

        public SubscriptionExpirationFilter RenewalSubscriptionsFilter { get; private set; }

        public IList<SubscriptionExpirationFilter> ExpirationFilters => this.expirationFilters;

        public SubscriptionExpirationFilter SelectedExpirationFilter
        {
            get
            {
                return this.selectedExpirationFilter;
            }

            set
            {
                // This is a reference comparison, so picking the already selected filter neither
                // rebuilds the collection nor raises a notification.
                if (this.selectedExpirationFilter == value)
                {
                    return;
                }

                this.selectedExpirationFilter = value;
                this.RefreshFilteredSubscriptions();
                this.RaisePropertyChanged("SelectedExpirationFilter");
            }
        }

        public ObservableCollection<Subscription> FilteredSubscriptions => this.filteredSubscriptions;

        public bool HasSubscriptions
        {
            get
            {
                return this.hasSubscriptions;
            }

            set
            {
                if (this.hasSubscriptions != value)
                {
                    this.hasSubscriptions = value;
                    this.RaisePropertyChanged("HasSubscriptions");
                }
            }
        }

        private void RefreshExpirationFiltersCount()
        {
            foreach (var expirationFilter in this.allExpirationFilters)
            {
                // HasFlag is true when every bit of the subscription's status is also set in the
                // filter's status, so a filter that combines several flags matches each of them. A
                // subscription whose status value is zero matches every filter.
                expirationFilter.Count = this.subscriptions.Count(s => expirationFilter.Status.HasFlag(s.ExpirationStatus));
            }
        }

        private void RefreshFilteredSubscriptions()
        {
            // The same collection instance is cleared and refilled rather than replaced, so
            // bindings to FilteredSubscriptions see the change through collection notifications
            // without a property notification.
            this.FilteredSubscriptions.Clear();

            foreach (Subscription subscription in this.subscriptions)
            {
                if (this.SelectedExpirationFilter.Status.HasFlag(subscription.ExpirationStatus))
                {
                    this.FilteredSubscriptions.Add(subscription);
                }
            }

            // This reflects only the current filter's matches, not the total number of
            // subscriptions.
            this.HasSubscriptions = this.FilteredSubscriptions.Count > 0;
        }
    }
}
