using Microsoft.Win32.TaskScheduler;
using System;
using System.Text.RegularExpressions;

namespace Telerik.CommonInstaller.Application.Scheduling
{
    /// <summary>
    /// Static wrapper over the Task Scheduler Managed Wrapper. Each public method opens its own
    /// TaskService and disposes it before returning, so callers never hold a connection.
    /// </summary>
    internal class TaskScheduler
    {
        /// <summary>
        /// Creates a task in the root task folder.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        /// <param name="description">The description of the task.</param>
        /// <param name="execName">Path to the executable file.</param>
        /// <param name="workingDirectory">Absolute path to the work directory.</param>
        /// <param name="triggerType">Type of trigger.</param>
        /// <param name="startBoundary">Trigger will be start on this date.</param>
        /// <returns></returns>
        public static Task CreateTaskInRootFolder(string taskName, string description, string execName, string workingDirectory, TriggerType triggerType, DateTime startBoundary)
        {
            // The trigger is built before the service is opened, so an invalid trigger type throws
            // without touching the scheduler.
            var trigger = CreateTrigger(triggerType, startBoundary);
            using (var ts = new TaskService())
            {
                var result = CreateTaskInRootFolder(ts, taskName, description, execName, workingDirectory, trigger);
                return result;
            }
        }

        /// <summary>
        /// Enabled the task if it exists. Otherwise do nothing.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        public static void EnableTask(string taskName)
        {
            using (var ts = new TaskService())
            {
                EnableTask(ts, taskName);
            }
        }

        /// <summary>
        /// Disables the task if it exists. Otherwise do nothing.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        public static void DisableTask(string taskName)
        {
            using (var ts = new TaskService())
            {
                DisableTask(ts, taskName);
            }
        }

        /// <summary>
        /// Stops the task if it exists and in the running state. Otherwise do nothing.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        public static void StopTask(string taskName)
        {
            using (var ts = new TaskService())
            {
                StopTask(ts, taskName);
            }
        }

        /// <summary>
        /// Yes - if the task exists. Otherwise no.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        /// <returns></returns>
        public static bool CheckIfTaskIsScheduled(string taskName)
        {
            using (var ts = new TaskService())
            {
                return CheckIfTaskIsScheduled(ts, taskName);
            }
        }

        /// <summary>
        /// Yes - the task is enabled. Otherwise no.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        /// <returns></returns>
        public static bool CheckIfTaskIsEnabled(string taskName)
        {
            using (var ts = new TaskService())
            {
                return CheckIfTaskIsEnabled(ts, taskName);
            }
        }

        /// <summary>
        /// Removes the task.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        public static void DeleteTaskFromRootFolder(string taskName)
        {
            using (var ts = new TaskService())
            {
                DeleteTaskFromRootFolder(ts, taskName);
            }
        }

        /// <summary>
        /// Removes all top-level (in root directory) tasks that have name matching according to the provided regular expression.
        /// </summary>
        /// <param name="pattern">The search pattern to match against the names of all top-level tasks.</param>
        public static void DeleteAllTasksFromRootFolderByRegEx(string pattern)
        {
            using (TaskService ts = new TaskService())
            {
                Regex r = new Regex(pattern);
                // The second argument searches subfolders too, yet deletion below runs against the
                // root folder only by name.
                Task[] tasksToDelete = ts.FindAllTasks(r, true);

                foreach (var task in tasksToDelete)
                {
                    // The same service is passed down so that every match is deleted over a single
                    // connection.
                    DeleteTaskFromRootFolder(ts, task.Name);
                }
            }
        }

        /// <summary>
        /// Modifies the schedulled task.
        /// </summary>
        /// <param name="taskName">Then name of the schedulled task that you want to modify.</param>
        /// <param name="newTaskName">The new name of the task.</param>
        /// <param name="newDescription">New description.</param>
        /// <param name="newExecName">New path to the exec file.</param>
        /// <param name="newWorkingDirectory">New work directory path.</param>
        /// <param name="newTriggerType">Then new trigger type.</param>
        /// <param name="newStartBoundary">New trigger start date.</param>
        public static void ModifyTaskInRootFolder(string taskName, string newTaskName, string newDescription, string newExecName, string newWorkingDirectory, TriggerType newTriggerType, DateTime newStartBoundary)
        {
            // Built first so an unknown trigger type fails before the old task is deleted;
            // otherwise a modify could remove the task and never recreate it.
            var newTrigger = CreateTrigger(newTriggerType, newStartBoundary);
            using (var ts = new TaskService())
            {
                ModifyTaskInRootFolder(ts, taskName, newTaskName, newDescription, newExecName, newWorkingDirectory, newTrigger);
            }
        }

        /// <summary>
        /// Exposes the triggers that are used for the specified task. Null if the task does not exist.
        /// </summary>
        /// <param name="taskName">The name of the task.</param>
        /// <returns></returns>
        public static TriggerCollection GetTaskTriggers(string taskName)
        {
            // The returned collection belongs to a task whose service is disposed when this method
            // returns.
            using (var ts = new TaskService())
            {
                var task = ts.GetTask(taskName);
                if (task == null)
                    return null;
                return task.Definition.Triggers;
            }
        }

        /// <summary>
        /// Searches subfolders as well, so a task with this name in any folder counts as scheduled.
        /// </summary>
        private static bool CheckIfTaskIsScheduled(TaskService ts, string taskName)
        {
            var task = ts.FindTask(taskName, true);
            return task != null;
        }

        /// <summary>
        /// A missing task reads as disabled, so this cannot tell "absent" from "disabled".
        /// </summary>
        private static bool CheckIfTaskIsEnabled(TaskService ts, string taskName)
        {
            var task = ts.GetTask(taskName);
            if (task == null)
                return false;
            return task.Enabled;
        }

        private static Task CreateTaskInRootFolder(TaskService ts, string taskName, string description, string execName, string workingDirectory, Trigger trigger)
        {
            // The definition is registered under taskName in the root folder; registering an
            // existing name goes through the library's default creation behaviour.
            var td = ts.NewTask();
            td.RegistrationInfo.Description = description;
            // InteractiveToken runs the task only in the signed-in user's session, so no stored
            // password is needed.
            td.Principal.LogonType = TaskLogonType.InteractiveToken;
            td.Triggers.Add(trigger);
            // No arguments are passed to the executable; workingDirectory becomes its start
            // folder.
            td.Actions.Add(new ExecAction(execName, null, workingDirectory));
            var result = ts.RootFolder.RegisterTaskDefinition(taskName, td);
            return result;
        }

        private static void EnableTask(TaskService ts, string taskName)
        {
            // Unlike DisableTask, this uses FindTask, so it can enable a same-named task in a
            // subfolder.
            var task = ts.FindTask(taskName, true);
            if (task == null)
                return;
            task.Enabled = true;
        }

        private static void DisableTask(TaskService ts, string taskName)
        {
            var task = ts.GetTask(taskName);
            if (task == null)
                return;
            // A running instance is stopped first, so disabling also ends the current run rather
            // than only preventing future ones.
            StopTask(ts, taskName);
            task.Enabled = false;
        }

        private static void StopTask(TaskService ts, string taskName)
        {
            var task = ts.GetTask(taskName);
            if (task == null)
                return;
            if (task.State == TaskState.Running)
            {
                task.Stop();
            }
        }

        private static void DeleteTaskFromRootFolder(TaskService ts, string taskName)
        {
            // The existence check (which includes subfolders) keeps a missing name from reaching
            // DeleteTask.
            if (CheckIfTaskIsScheduled(ts, taskName))
            {
                ts.RootFolder.DeleteTask(taskName);
            }
        }

        private static void ModifyTaskInRootFolder(TaskService ts, string taskName, string newTaskName, string newDescription,
                                                     string newExecName, string newWorkingDirectory, Trigger newTrigger)
        {
            // Modification is delete-then-create, not an in-place update; if creation fails, the
            // old task is already gone. Using the same value for taskName and newTaskName is
            // allowed.
            DeleteTaskFromRootFolder(ts, taskName);
            CreateTaskInRootFolder(ts, newTaskName, newDescription, newExecName, newWorkingDirectory, newTrigger);
        }

        private static Trigger CreateTrigger(TriggerType triggerType, DateTime startBoundary)
        {
            Trigger trigger = null;
            switch (triggerType)
            {
                case TriggerType.Daily:
                    // Every day, interval 1.
                    trigger = new DailyTrigger((short)1);
                    break;
                case TriggerType.Weekly:
                    // Every Monday, every week.
                    trigger = new WeeklyTrigger(DaysOfTheWeek.Monday, (short)1);
                    break;
                case TriggerType.Monthly:
                    // Day 1 of every month.
                    trigger = new MonthlyTrigger(1, MonthsOfTheYear.AllMonths);
                    break;
                default:
                    // Reached for any TriggerType value outside the three handled cases, such as a
                    // cast integer.
                    throw new ArgumentException("Invalid trigger type.");
            }
            // The first run is no earlier than startBoundary; its time of day sets the daily,
            // weekly or monthly run time.
            trigger.StartBoundary = startBoundary;
            return trigger;
        }
    }
}
