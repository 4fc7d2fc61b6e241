/*
 * Turns Windows Installer progress, action-start and action-data messages into a running count of
 * completed ticks out of a total, plus a text for the current action. Progress messages are parsed
 * into typed messages. A reset sets the total and the direction and restarts the count; an
 * action-info message sets how many ticks each later action-data message adds; a report moves the
 * count; an addition grows the total. Every changed value raises ProgressChanged with the current
 * completed ticks, total and text, so one message can raise more than one event. The direction
 * decides whether counting goes up from zero or down from the total.
 */
using Telerik.CommonInstaller.Installation.Helpers;
using System;

namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling
{
    internal class MsiProgressCounter : IMsiProgressCounter
    {
        /// <summary>
        /// Ticks added or removed for each action-data message. It is zero until an action-info
        /// message sets it, and every master reset sets it back to zero.
        /// </summary>
        private int ticksPerActionData = 0;
        private ProgressDirection progressDirection;
        private EventHandler<ProgressChangedEventArgs> progressChangedEventHandler;
        private int totalProgressTicks;
        private int completedProgressTicks;
        private string progressText;

        public MsiProgressCounter()
        {
            this.progressDirection = ProgressDirection.Forward;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged
        {
            add
            {
                this.progressChangedEventHandler += value;
            }

            remove
            {
                this.progressChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// The setters of the three progress properties raise the event only when the value really
        /// changes.
        /// </summary>
        public int TotalProgressTicks
        {
            get
            {
                return this.totalProgressTicks;
            }

            set
            {
                if (this.totalProgressTicks != value)
                {
                    this.totalProgressTicks = value;
                    this.OnProgressChanged();
                }
            }
        }

        public int CompletedProgressTicks
        {
            get
            {
                return this.completedProgressTicks;
            }

            set
            {
                if (this.completedProgressTicks != value)
                {
                    this.completedProgressTicks = value;
                    this.OnProgressChanged();
                }
            }
        }

        public string ProgressText
        {
            get
            {
                return this.progressText;
            }

            set
            {
                if (this.progressText != value)
                {
                    this.progressText = value;
                    this.OnProgressChanged();
                }
            }
        }

        /// <summary>
        /// Moves the count by ticksPerActionData in the current direction, then raises the event
        /// again. With a nonzero step, listeners therefore get two events for one message.
        /// </summary>
        public void OnActionDataReceived(string message)
        {
            if (this.progressDirection == ProgressDirection.Forward)
            {
                this.CompletedProgressTicks += this.ticksPerActionData;
            }
            else
            {
                this.CompletedProgressTicks -= this.ticksPerActionData;
            }

            this.OnProgressChanged();
        }

        public void OnActionStartReceived(string message)
        {
            string progressText;
            // The text changes only when the helper can read one from the message; otherwise the
            // previous text stays.
            if (ProgressTextHelper.TryParseProgressText(message, out progressText))
            {
                this.ProgressText = progressText;
            }
        }

        public void OnProgressReceived(string message)
        {
            // Empty messages, and messages that fail to parse, are dropped without changing any
            // state.
            if (message == string.Empty)
            {
                return;
            }

            MsiProgressMessage currentMessage;
            try
            {
                currentMessage = MsiProgressMessage.Parse(message);
            }
            catch (System.FormatException)
            {
                return;
            }

            if (currentMessage is MsiProgressMessages.MasterResetMessage)
            {
                this.OnReset(currentMessage as MsiProgressMessages.MasterResetMessage);
            }
            else if (currentMessage is MsiProgressMessages.ActionInfoMessage)
            {
                MsiProgressMessages.ActionInfoMessage actionInfoMesage =
                    currentMessage as MsiProgressMessages.ActionInfoMessage;
                // When the action-info message does not ask for counting per action-data message,
                // the step is cleared.
                if (actionInfoMesage.ShouldIncrementPerActionData)
                {
                    this.ticksPerActionData = actionInfoMesage.TicksPerActionData;
                }
                else
                {
                    this.ticksPerActionData = 0;
                }
            }
            else if (currentMessage is MsiProgressMessages.ProgressReportMessage)
            {
                this.OnProgressReport(currentMessage as MsiProgressMessages.ProgressReportMessage);
            }
            else if (currentMessage is MsiProgressMessages.ProgressAdditionMessage)
            {
                MsiProgressMessages.ProgressAdditionMessage addProgressMesage =
                    currentMessage as MsiProgressMessages.ProgressAdditionMessage;

                // Example: a total of 1000 plus an addition of 250 gives 1250 and raises one
                // event.
                this.TotalProgressTicks += addProgressMesage.TotalProgressToAdd;
            }
        }

        protected void OnProgressChanged()
        {
            if (this.progressChangedEventHandler != null)
            {
                this.progressChangedEventHandler(
                    this, new ProgressChangedEventArgs(this.CompletedProgressTicks, this.TotalProgressTicks, this.ProgressText));
            }
        }

        /// <summary>
        /// Reports are ignored until a total is known. Example: with a total of 1000 and a
        /// completed count of 300, a report of 50 gives 350 when going forward and 250 when going
        /// backward.
        /// </summary>
        private void OnProgressReport(MsiProgressMessages.ProgressReportMessage progressReportMessage)
        {
            if (this.TotalProgressTicks == 0)
            {
                return;
            }

            if (this.progressDirection == ProgressDirection.Forward)
            {
                this.CompletedProgressTicks += progressReportMessage.CompletedProgressChange;
            }
            else
            {
                this.CompletedProgressTicks -= progressReportMessage.CompletedProgressChange;
            }

            this.OnProgressChanged();
        }

        /// <summary>
        /// The direction changes only when the reset carries a third field, and the total changes
        /// only when the new one is nonzero. Example: a reset with total 1000 and the backward
        /// direction sets the completed count to 1000, so later reports count down; going forward,
        /// the count starts at 0.
        /// </summary>
        private void OnReset(MsiProgressMessages.MasterResetMessage message)
        {
            this.ticksPerActionData = 0;

            if (message.TotalProgress != 0)
            {
                this.TotalProgressTicks = message.TotalProgress;
            }

            if (message.ProgressDirection.HasValue)
            {
                this.progressDirection = (ProgressDirection)message.ProgressDirection;
            }

            if (this.progressDirection == ProgressDirection.Backward)
            {
                this.CompletedProgressTicks = this.TotalProgressTicks;
            }
            else
            {
                this.CompletedProgressTicks = 0;
            }
        }
    }
}
