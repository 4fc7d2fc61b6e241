/*
 * Holds the notification settings shown in a settings section. On construction it loads the
 * enabled flag and trigger type from a repository and exposes them as change-notifying properties
 * for binding. It writes them back through the same repository when TryApplyChanges is called.
 * Reset only changes the in-memory values.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    using System;
    using Telerik.CommonInstaller.Application.Notifications.Scheduling;
    using Telerik.CommonInstaller.Application.Scheduling;

    public class NotificationsSectionViewModel : ViewModelBase
    {
        private const bool DefaultNotificationsEnabledValue = true;
        private const TriggerType DefaultNotificationsTriggerType = TriggerType.Weekly;

        private readonly NotificationsRepository notificationsRepository;

        /// <summary>
        /// Choices offered for the trigger type; the same array instance is returned on every get,
        /// so callers can alter its contents.
        /// </summary>
        private readonly TriggerType[] triggers = { TriggerType.Daily, TriggerType.Weekly, TriggerType.Monthly };

        private bool notificationsEnabled;
        private TriggerType notificationsTriggerType;

        public NotificationsSectionViewModel()
        {
            this.notificationsRepository = new NotificationsRepository();
            // Assigned through the setters, which raise change notifications only when the loaded
            // value differs from the field's default.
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
            get
            {
                // Visible only when the repository reports a non-empty notifier path; it is
                // re-read on each get, and no change notification is raised for it.
                bool notificationPathExists = !string.IsNullOrEmpty(this.notificationsRepository.ControlPanelNotifierPath);

                return notificationPathExists;
            }
        }

        public TriggerType[] Triggers
        {
            get
            {
                return this.triggers;                
            }
        }
        
        /// <summary>
        /// Restores the defaults (weekly, enabled) in memory only; the repository is untouched
        /// until TryApplyChanges runs.
        /// </summary>
        public void Reset()
        {
            this.NotificationsTriggerType = DefaultNotificationsTriggerType;
            this.NotificationsEnabled = DefaultNotificationsEnabledValue;
        }

        public void TryApplyChanges()
        {
            // Any exception from saving is swallowed, so the caller gets no signal of whether the
            // settings were stored.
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
