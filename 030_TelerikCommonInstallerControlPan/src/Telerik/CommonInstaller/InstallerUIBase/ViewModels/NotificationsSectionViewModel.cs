    /*
     * Holds the notification settings shown in the UI: whether notifications are on and which
     * schedule triggers them. Both values are read from a repository at construction. Their
     * properties raise change notifications only on real changes, and the values are written back
     * only by TryApplyChanges. Reset restores the defaults in memory without storing them.
     */
    using System;
    using Telerik.CommonInstaller.Application;
    using Telerik.CommonInstaller.Application.ControlPanel.Notifications.Scheduling;
    using Telerik.CommonInstaller.Application.ControlPanel.Scheduling;
    using Telerik.CommonInstaller.Application.EventArguments;
    using Telerik.CommonInstaller.InstallerUIBase.Navigation;

    namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
    {
        public class NotificationsSectionViewModel : ViewModelBase
        {
            /// <summary>
            /// These defaults are used only by Reset; the constructor reads the stored values
            /// instead.
            /// </summary>
            private const bool DefaultNotificationsEnabledValue = true;

            private const TriggerType DefaultNotificationsTriggerType = TriggerType.Daily;

            private readonly NotificationsRepository notificationsRepository;

            /// <summary>
            /// The three schedules offered for selection, exposed in this order through Triggers.
            /// </summary>
            private readonly TriggerType[] triggers = { TriggerType.OneMinute, TriggerType.Daily, TriggerType.Weekly };

            private bool notificationsEnabled;

            private TriggerType notificationsTriggerType;

            public NotificationsSectionViewModel()
            {
                this.notificationsRepository = new NotificationsRepository();

                this.NotificationsEnabled = this.notificationsRepository.CheckIfNotificationIsEnabled();
                this.NotificationsTriggerType = this.notificationsRepository.GetNotificationTriggerType();
            }

            public bool NotificationsEnabled
            {
                get
                {
                    return this.notificationsEnabled;
                }

                set
                {
                    // Returning early on an equal value keeps bindings from receiving a change
                    // notification that changes nothing.
                    if (this.notificationsEnabled == value)
                    {
                        return;
                    }

                    this.notificationsEnabled = value;
                    this.RaisePropertyChanged("NotificationsEnabled");
                }
            }

            public TriggerType NotificationsTriggerType
            {
                get
                {
                    return this.notificationsTriggerType;
                }

                set
                {
                    if (this.notificationsTriggerType == value)
                    {
                        return;
                    }

                    this.notificationsTriggerType = value;
                    this.RaisePropertyChanged("NotificationsTriggerType");
                }
            }

            public bool NotificationsSectionVisibility
            {
                // Recomputed from the repository's notifier path on every read, and the section
                // shows only when that path is non-empty. This class raises no change notification
                // for it.
                get
                {
                    return !string.IsNullOrEmpty(this.notificationsRepository.ControlPanelNotifierPath);
                }
            }

            public TriggerType[] Triggers
            {
                get { return this.triggers; }
            }

            public void Reset()
            {
                this.NotificationsTriggerType = DefaultNotificationsTriggerType;
                this.NotificationsEnabled = DefaultNotificationsEnabledValue;
            }

            public void TryApplyChanges()
            {
                // Both values go to the repository together. Any exception is caught and
                // discarded, so the call returns normally whether or not they were stored, and the
                // properties keep their values either way.
                try
                {
                    this.notificationsRepository.ApplyChanges(this.NotificationsEnabled, this.NotificationsTriggerType);
                }
                catch (Exception)
                {
                }
            }
        }
    }
