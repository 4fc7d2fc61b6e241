using Microsoft.Win32.TaskScheduler;
using System;
using Task = Microsoft.Win32.TaskScheduler.Task;

namespace Telerik.CommonInstaller.Application.Scheduling
{
    internal class TaskScheduler
    {
        public static Task CreateTaskInRootFolder(string taskName, string description, string execName, string workingDirectory, TriggerType triggerType, DateTime startBoundary)
        {
            Trigger trigger = CreateTrigger(triggerType, startBoundary);

            using (TaskService ts = new TaskService())
            {
                Task task = CreateTaskInRootFolder(ts, taskName, description, execName, workingDirectory, trigger);
                return task;
            }
        }

        public static bool CheckIfTaskIsEnabled(string taskName)
        {
            using (TaskService ts = new TaskService())
            {
                return CheckIfTaskIsEnabled(ts, taskName);
            }
        }

        public static void DeleteTaskFromRootFolder(string taskName)
        {
            using (TaskService ts = new TaskService())
            {
                DeleteTaskFromRootFolder(ts, taskName);
            }
        }

        public static TriggerCollection GetTaskTriggers(string taskName)
        {
            using (TaskService ts = new TaskService())
            {
                Task task = ts.GetTask(taskName);
                if (task == null)
                {
                    return null;
                }

                return task.Definition.Triggers;
            }
        }

        private static bool CheckIfTaskIsScheduled(TaskService ts, string taskName)
        {
            Task task = ts.FindTask(taskName, true);
            return task != null;
        }

        private static bool CheckIfTaskIsEnabled(TaskService ts, string taskName)
        {
            Task task = ts.GetTask(taskName);
            if (task == null)
            {
                return false;
            }

            return task.Enabled;
        }

        private static Task CreateTaskInRootFolder(TaskService ts, string taskName, string description, string execName, string workingDirectory, Trigger trigger)
        {
            TaskDefinition td = ts.NewTask();
            td.RegistrationInfo.Description = description;
            td.Principal.LogonType = TaskLogonType.InteractiveToken;
            td.Triggers.Add(trigger);
            td.Actions.Add(new ExecAction(execName, null, workingDirectory));

            Task task = ts.RootFolder.RegisterTaskDefinition(taskName, td);
            return task;
        }

        private static void DeleteTaskFromRootFolder(TaskService ts, string taskName)
        {
            if (CheckIfTaskIsScheduled(ts, taskName))
            {
                ts.RootFolder.DeleteTask(taskName);
            }
        }

        private static Trigger CreateTrigger(TriggerType triggerType, DateTime startBoundary)
        {
            Trigger trigger = null;
            switch (triggerType)
            {
                case TriggerType.Daily:
                    trigger = new DailyTrigger(1);
                    break;
                case TriggerType.Weekly:
                    trigger = new WeeklyTrigger(DaysOfTheWeek.Monday, 1);
                    break;
                case TriggerType.Monthly:
                    trigger = new MonthlyTrigger(1, MonthsOfTheYear.AllMonths);
                    break;
                default:
                    throw new ArgumentException(@"Invalid trigger type.");
            }

            trigger.StartBoundary = startBoundary;

            return trigger;
        }
    }
}
