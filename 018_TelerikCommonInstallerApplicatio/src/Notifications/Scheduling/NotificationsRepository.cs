/*
 * Manages a per-user scheduled task that runs the Control Panel notifier. The constructor fixes
 * the task name from the current Windows identity and reads the notifier's folder from the
 * registry, and every other method passes that name to the TaskScheduler helper. ApplyChanges is
 * the main entry point: enabling deletes any existing task and creates a new one that starts today
 * at a random time, while disabling only disables the task. GetNotificationTriggerType reads the
 * schedule back from the task's triggers.
 */
using System;
using System.Security.Principal;
using Microsoft.Win32.TaskScheduler;
using Telerik.CommonInstaller.Application.Scheduling;
using Microsoft.Win32;

namespace Telerik.CommonInstaller.Application.Notifications.Scheduling
{
    public class NotificationsRepository
    {
        public NotificationsRepository()
        {
            // Both values are computed once here and stay fixed for the object's lifetime, so a
            // later change to the registry value is not seen.
            this.currentUserTaskName = this.GetCurrentUserTaskName();
            this.controlPanelNotifierPath = this.GetControlPanelInstallPath();
        }

        public string ControlPanelNotifierPath
        {
            get
            {
                return this.controlPanelNotifierPath;
            }
        }

        public void ApplyChanges(bool enabled, TriggerType triggerType)
        {
            if (enabled)
            {
                // Deleting first means enabling replaces any earlier task, so a changed trigger
                // type takes effect instead of the old schedule staying in place.
                this.DeleteNotificationTask();
                var startBoundary = this.GetRandomStartBoundary();

                // The tool name is passed as the executable and the registry path as its working
                // directory. That path may be empty or null if the registry value is missing.
                this.CreateControlPanelNotificationTask(
                    NotificationsRepository.ControlPanelNotificationToolName,
                    controlPanelNotifierPath,
                    triggerType,
                    startBoundary);
            }
            else
            {
                // Disabling keeps the task in place rather than deleting it.
                this.DisableNotification();
            }
        }

        public void CreateControlPanelNotificationTask(
            string execName,
            string workingDirectory,
            TriggerType triggerType,
            DateTime startBoundary)
        {
            TaskScheduler.CreateTaskInRootFolder(
                this.currentUserTaskName,
                NotificationsRepository.ControlPanelTaskDescription,
                execName,
                workingDirectory,
                triggerType,
                startBoundary);
        }

        public void DisableNotification()
        {
            TaskScheduler.DisableTask(this.currentUserTaskName);
        }

        public bool CheckIfNotificationIsEnabled()
        {
            return TaskScheduler.CheckIfTaskIsEnabled(this.currentUserTaskName);
        }

        public void DeleteNotificationTask()
        {
            TaskScheduler.DeleteTaskFromRootFolder(this.currentUserTaskName);
        }

        public TriggerType GetNotificationTriggerType()
        {
            var triggers = TaskScheduler.GetTaskTriggers(this.currentUserTaskName);

            //shouldn't happen
            if (triggers == null || triggers.Count == 0)
            {
                return TriggerType.Weekly;
            }

            // Only the first trigger is read. Daily, Weekly and Monthly map across by name, and
            // any other kind falls back to Weekly.
            switch (triggers[0].TriggerType)
            {
                case TaskTriggerType.Daily:
                    return TriggerType.Daily;
                case TaskTriggerType.Weekly:
                    return TriggerType.Weekly;
                case TaskTriggerType.Monthly:
                    return TriggerType.Monthly;
                default:
                    return TriggerType.Weekly;
            }
        }

        private const string InstalledAppRegistry = @"HKEY_LOCAL_MACHINE\Software\Telerik\ControlPanel";
        private const string InstalledAppRegistryValue = "NotifierExecutablePath";

        private const string CurrentUserTaskNamePattern = "Telerik Control Panel Notifier {0}";
        private const string ControlPanelTaskDescription = "This task triggers the Telerik Control Panel notifications.";
        private const string ControlPanelNotificationToolName = "RaldaTo.exe";

        /// <summary>
        /// This is the inclusive hour range for the random start time. GetRandomStartBoundary adds
        /// one to the maximum because Random.Next excludes its upper bound.
        /// </summary>
        private const int RandomHourMinBoundary = 11;
        private const int RandomHourMaxBoundary = 18;

        private readonly string currentUserTaskName;
        private readonly string controlPanelNotifierPath;

        private string GetCurrentUserTaskName()
        {
            string currentUser = WindowsIdentity.GetCurrent().Name;
            string currentUserTaskName = string.Format(NotificationsRepository.CurrentUserTaskNamePattern, currentUser);
            currentUserTaskName = this.ReplaceBackSlash(currentUserTaskName);
            return currentUserTaskName;
        }

        private string ReplaceBackSlash(string str)
        {
            var editedStr = str.Replace(@"\", "_");
            return editedStr;
        }

        /// <summary>
        /// Registry.GetValue returns the default string.Empty when the value is absent and null
        /// when the key itself is absent. The as-cast also yields null for a non-string value, so
        /// callers can get either empty or null.
        /// </summary>
        private string GetControlPanelInstallPath()
        {
            var controlPanelInstallPath = Registry.GetValue(
                NotificationsRepository.InstalledAppRegistry,
                NotificationsRepository.InstalledAppRegistryValue,
                string.Empty) as string;

            return controlPanelInstallPath;
        }

        private DateTime GetRandomStartBoundary()
        {
            var random = new Random();
            // The hour is 11 to 18 inclusive, and the minute and second are 0 to 59. The start
            // therefore falls between 11:00:00 and 18:59:59 on the current day; for example, hour
            // 14, minute 5 and second 30 give 14:05:30 today.
            int hour = random.Next(NotificationsRepository.RandomHourMinBoundary,
                NotificationsRepository.RandomHourMaxBoundary + 1);

            int minute = random.Next(60);
            int second = random.Next(60);

            DateTime startBoundary = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, second);
            return startBoundary;
        }
    }
}
