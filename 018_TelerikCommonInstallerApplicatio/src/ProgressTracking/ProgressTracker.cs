/*
 * Aggregates the progress of install actions into properties and events for display. Track and
 * TrackSingleAction route each trackable operation by type: downloads go to both a
 * DownloadOperationTracker and a plain OperationTracker, installations and uninstallations go to
 * an InstallationOperationTracker, and any other type throws. Each tracker's change handler copies
 * its values into this class's properties, whose setters raise the matching event only when the
 * value differs. Separately, the first entry of the installation tracker's RunningOperations is
 * followed as the current installation: its handlers are hooked on Add, and on Remove they are
 * unhooked and its values reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;

namespace Telerik.CommonInstaller.Application.ProgressTracking
{
    public class ProgressTracker
    {
        /// <summary>
        /// Receives the same download wraps as downloadTracker, but only its percentage is read,
        /// into ChunkyDownloadProgress.
        /// </summary>
        private OperationTracker chunkyDownloadTracker;
        private DownloadOperationTracker downloadTracker;
        private InstallationOperationTracker installationTracker;
        /// <summary>
        /// Set when the running-operations collection reports an Add and read by the
        /// current-installation handlers; Remove assumes an earlier Add has set it.
        /// </summary>
        private OperationWrap currentInstallationOperation;

        /// <summary>
        /// Backing fields for the public properties; after construction each one changes only
        /// through its setter, so its event stays in step.
        /// </summary>
        private double downloadProgress;
        private double chunkyDownloadProgress;
        private double downloadedMegabytes;
        private double totalMegabytesToDownload;
        private double installationProgress;
        private double currentInstallationProgress;
        private double pendingInstallationProgress;
        private int completedInstallOperationsCount;
        private int totalInstallOperationsCount;
        private string downloadProgressMessage;
        private string installationProgressMessage;
        private string currentInstallationProgressMessage;
        private bool currentInstallationProgressDeterminate;

        /// <summary>
        /// Each tracker's events are wired here, but nothing is tracked until Track or
        /// TrackSingleAction adds operations.
        /// </summary>
        public ProgressTracker()
        {
            this.downloadTracker = new DownloadOperationTracker();
            this.downloadTracker.ProgressChanged += this.DownloadTracker_ProgressChanged;

            this.chunkyDownloadTracker = new OperationTracker();
            this.chunkyDownloadTracker.ProgressChanged += this.ChunkyDownloadTracker_ProgressChanged;

            this.installationTracker = new InstallationOperationTracker();
            this.installationTracker.ProgressChanged += this.InstallationTracker_ProgressChanged;
            this.installationTracker.PendingProgressPercentageChanged += InstallationTracker_PendingInstallationProgressChanged;
            // Changes to the running set decide which operation is followed as the current
            // installation.
            this.installationTracker.RunningOperations.CollectionChanged += this.InstallationRunningOperationsChanged;

            // Starts true to match the value Remove resets it to; every other value starts at zero
            // or null.
            this.currentInstallationProgressDeterminate = true;
        }

        /// <summary>
        /// An unsupported operation type throws partway through, leaving operations from earlier
        /// actions, and earlier ones from the same action, already tracked.
        /// </summary>
        public virtual void Track(IEnumerable<InstallActionBase> actions)
        {
            foreach (InstallActionBase action in actions)
            {
                this.TrackSingleAction(action);
            }
        }

        /// <summary>
        /// Each OperationWrap in the action's TrackableOperations is routed by its OperationType,
        /// which is read from the cookie's tag.
        /// </summary>
        public void TrackSingleAction(InstallActionBase action)
        {
            foreach (OperationWrap operation in action.TrackableOperations)
            {
                // Downloads are added to both download trackers, so each download counts toward
                // both DownloadProgress and ChunkyDownloadProgress.
                if (operation.OperationType == TrackableOperationType.Download)
                {
                    this.downloadTracker.Add(operation);
                    this.chunkyDownloadTracker.Add(operation);
                }
                else if (operation.OperationType == TrackableOperationType.Installation
                      || operation.OperationType == TrackableOperationType.Uninstallation)
                {
                    // Installations and uninstallations share one tracker, so installation
                    // progress covers both.
                    this.installationTracker.Add(operation);
                }
                else
                {
                    // Any type other than download, installation or uninstallation is rejected.
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// All events carry empty args, so handlers read the new value from the matching property.
        /// </summary>
        public event System.EventHandler DownloadProgressChanged;
        public event System.EventHandler ChunkyDownloadProgressChanged;
        public event System.EventHandler InstallationProgressChanged;
        public event System.EventHandler CurrentInstallationProgressChanged;
        public event System.EventHandler DownloadProgressMessageChanged;
        public event System.EventHandler InstallationProgressMessageChanged;
        public event System.EventHandler CurrentInstallationProgressMessageChanged;
        public event System.EventHandler CurrentInstallationProgressDeterminateChanged;
        public event System.EventHandler PendingInstallationProgressChanged;

        public string DownloadProgressMessage
        {
            get
            {
                return this.downloadProgressMessage;
            }

            // Like every setter here, it skips both the store and the event when the new value
            // equals the current one.
            private set
            {
                if (this.downloadProgressMessage == value)
                {
                    return;
                }

                this.downloadProgressMessage = value;
                this.RaiseDownloadProgressMessageChanged();
            }
        }

        public string InstallationProgressMessage
        {
            get
            {
                return this.installationProgressMessage;
            }

            private set
            {
                if (this.installationProgressMessage == value)
                {
                    return;
                }

                this.installationProgressMessage = value;
                this.RaiseInstallationProgressMessageChanged();
            }
        }

        public string CurrentInstallationProgressMessage
        {
            get
            {
                return this.currentInstallationProgressMessage;
            }

            private set
            {
                if (this.currentInstallationProgressMessage == value)
                {
                    return;
                }

                this.currentInstallationProgressMessage = value;
                this.RaiseCurrentInstallationProgressMessageChanged();
            }
        }

        /// <summary>
        /// Holds the download tracker's ProgressPercentage, copied on each of its progress events.
        /// </summary>
        public double DownloadProgress
        {
            get
            {
                return this.downloadProgress;
            }

            private set
            {
                // Exact double comparison, so any change in percentage, however small, raises the
                // event.
                if (this.downloadProgress == value)
                {
                    return;
                }

                this.downloadProgress = value;
                this.RaiseDownloadProgressChanged();
            }
        }

        public double ChunkyDownloadProgress
        {
            get
            {
                return this.chunkyDownloadProgress;
            }

            private set
            {
                if (this.chunkyDownloadProgress == value)
                {
                    return;
                }

                this.chunkyDownloadProgress = value;
                this.RaiseChunkyDownloadProgressChanged();
            }
        }

        public double DownloadedMegabytes
        {
            get
            {
                return this.downloadedMegabytes;
            }

            // Raises DownloadProgressChanged rather than an event of its own, so listeners to that
            // event also learn of megabyte changes.
            set
            {
                if (this.downloadedMegabytes == value)
                {
                    return;
                }

                this.downloadedMegabytes = value;
                this.RaiseDownloadProgressChanged();
            }
        }

        public double TotalMegabytesToDownload
        {
            get
            {
                return this.totalMegabytesToDownload;
            }

            // Also raises DownloadProgressChanged, so a single tracker update can raise that event
            // up to three times.
            set
            {
                if (this.totalMegabytesToDownload == value)
                {
                    return;
                }

                this.totalMegabytesToDownload = value;
                this.RaiseDownloadProgressChanged();
            }
        }

        /// <summary>
        /// Holds the installation tracker's ProgressPercentage; the counts and the message come
        /// from the same handler.
        /// </summary>
        public double InstallationProgress
        {
            get
            {
                return this.installationProgress;
            }

            private set
            {
                if (this.installationProgress == value)
                {
                    return;
                }

                this.installationProgress = value;
                this.RaiseInstallationProgressChanged();
            }
        }

        /// <summary>
        /// Percentage of the currently followed installation operation; it drops back to 0 when the
        /// running set reports a removal.
        /// </summary>
        public double CurrentInstallationProgress
        {
            get
            {
                return this.currentInstallationProgress;
            }

            private set
            {
                if (this.currentInstallationProgress == value)
                {
                    return;
                }

                this.currentInstallationProgress = value;
                this.RaiseCurrentInstallationProgressChanged();
            }
        }

        public bool CurrentInstallationProgressDeterminate
        {
            get
            {
                return this.currentInstallationProgressDeterminate;
            }

            // Public setter, unlike the percentage and message: outside callers can change it, and
            // the next determinate change of the followed operation overwrites it.
            set
            {
                if (this.currentInstallationProgressDeterminate == value)
                {
                    return;
                }

                this.currentInstallationProgressDeterminate = value;
                this.RaiseCurrentInstallationProgressDeterminateChanged();
            }
        }

        /// <summary>
        /// Mirrors the installation tracker's PendingProgressPercentage and raises its own change
        /// event.
        /// </summary>
        public double PendingInstallationProgress
        {
            get
            {
                return this.pendingInstallationProgress;
            }

            // Public setter; InstallationTracker_PendingInstallationProgressChanged also writes
            // it.
            set
            {
                if (this.pendingInstallationProgress == value)
                {
                    return;
                }

                this.pendingInstallationProgress = value;
                this.RaisePendingInstallationProgressChanged();
            }
        }

        public int TotalInstallOperationsCount
        {
            get
            {
                return this.totalInstallOperationsCount;
            }

            // Both operation counts raise InstallationProgressChanged rather than events of their
            // own.
            set
            {
                if (totalInstallOperationsCount == value)
                {
                    return;
                }

                totalInstallOperationsCount = value;
                this.RaiseInstallationProgressChanged();
            }
        }

        public int CompletedInstallOperationsCount
        {
            get
            {
                return this.completedInstallOperationsCount;
            }

            set
            {
                if (completedInstallOperationsCount == value)
                {
                    return;
                }

                completedInstallOperationsCount = value;
                this.RaiseInstallationProgressChanged();
            }
        }

        private void DownloadTracker_ProgressChanged(object sender, System.EventArgs args)
        {
            // Listeners see the values in this order: percentage, megabytes, total, then message.
            // If the percentage goes from 40 to 45, megabytes go from 10 to 12 and the total stays
            // at 50, DownloadProgressChanged fires twice, and DownloadProgressMessageChanged fires
            // only if the message differs.
            this.DownloadProgress = this.downloadTracker.ProgressPercentage;
            this.DownloadedMegabytes = this.downloadTracker.MegabytesReceived;
            this.TotalMegabytesToDownload = this.downloadTracker.TotalMegabytesToReceive;
            this.DownloadProgressMessage = this.downloadTracker.ProgressMessage;
        }

        private void ChunkyDownloadTracker_ProgressChanged(object sender, System.EventArgs args)
        {
            // Only the percentage is taken from the plain tracker.
            this.ChunkyDownloadProgress = this.chunkyDownloadTracker.ProgressPercentage;
        }

        private void InstallationTracker_ProgressChanged(object sender, System.EventArgs args)
        {
            // One tracker update can raise InstallationProgressChanged up to three times, once
            // each for the percentage, total count and completed count, with the message event
            // coming between the first and second.
            this.InstallationProgress = this.installationTracker.ProgressPercentage;
            this.InstallationProgressMessage = this.installationTracker.ProgressMessage;
            this.TotalInstallOperationsCount = this.installationTracker.TotalOperationsCount;
            this.CompletedInstallOperationsCount = this.installationTracker.CompletedOperationsCount;
        }

        private void CurrentInstallationOperation_ProgressChanged(object sender, System.EventArgs args)
        {
            // Reads the followed operation rather than the sender, so it reports whichever
            // operation was last hooked on Add.
            this.CurrentInstallationProgress = this.currentInstallationOperation.ProgressPercentage;
        }

        private void InstallationTracker_PendingInstallationProgressChanged(object sender, System.EventArgs args)
        {
            this.PendingInstallationProgress = this.installationTracker.PendingProgressPercentage;
        }

        private void CurrentInstallationOperation_MessageChanged(object sender, System.EventArgs args)
        {
            this.CurrentInstallationProgressMessage = this.currentInstallationOperation.ProgressMessage;
        }

        /// <summary>
        /// Keeps CurrentInstallationProgressDeterminate in step with the followed operation; it
        /// stays true until that operation reports indeterminate progress.
        /// </summary>
        private void CurrentInstallationOperation_ProgressDeterminateChanged(object sender, System.EventArgs args)
        {
            this.CurrentInstallationProgressDeterminate = this.currentInstallationOperation.ProgressDeterminate;
        }

        private void InstallationRunningOperationsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Takes whatever sits at index 0 after the change, not the item in args.NewItems, and
            // then hooks that operation's three progress events.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                this.currentInstallationOperation = this.installationTracker.RunningOperations[0];
                this.currentInstallationOperation.ProgressPercentageChanged += this.CurrentInstallationOperation_ProgressChanged;
                this.currentInstallationOperation.ProgressMessageChanged += this.CurrentInstallationOperation_MessageChanged;
                this.currentInstallationOperation.ProgressDeterminateChanged += this.CurrentInstallationOperation_ProgressDeterminateChanged;
            }

            // On any removal the handlers come off the followed operation, whichever item was
            // removed; Reset, Replace and Move actions are ignored.
            if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                // Unhooking before the reset keeps later events from the old operation from
                // writing over the reset values.
                this.currentInstallationOperation.ProgressPercentageChanged -= this.CurrentInstallationOperation_ProgressChanged;
                this.currentInstallationOperation.ProgressMessageChanged -= this.CurrentInstallationOperation_MessageChanged;
                this.currentInstallationOperation.ProgressDeterminateChanged -= this.CurrentInstallationOperation_ProgressDeterminateChanged;

                // Reset through the setters, so each event fires only if its value was not already
                // at the reset state.
                this.CurrentInstallationProgress = 0;
                this.CurrentInstallationProgressDeterminate = true;
                this.CurrentInstallationProgressMessage = string.Empty;
            }
        }

        private void RaiseDownloadProgressChanged()
        {
            // The null check skips raising when nobody has subscribed; handlers run synchronously
            // on the thread that raised the tracker event.
            if (this.DownloadProgressChanged != null)
            {
                this.DownloadProgressChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaiseChunkyDownloadProgressChanged()
        {
            if (this.ChunkyDownloadProgressChanged != null)
            {
                this.ChunkyDownloadProgressChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaiseInstallationProgressChanged()
        {
            if (this.InstallationProgressChanged != null)
            {
                this.InstallationProgressChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaiseCurrentInstallationProgressChanged()
        {
            if (this.CurrentInstallationProgressChanged != null)
            {
                this.CurrentInstallationProgressChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaiseDownloadProgressMessageChanged()
        {
            if (this.DownloadProgressMessageChanged != null)
            {
                this.DownloadProgressMessageChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaiseInstallationProgressMessageChanged()
        {
            if (this.InstallationProgressMessageChanged != null)
            {
                this.InstallationProgressMessageChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaiseCurrentInstallationProgressMessageChanged()
        {
            if (this.CurrentInstallationProgressMessageChanged != null)
            {
                this.CurrentInstallationProgressMessageChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaisePendingInstallationProgressChanged()
        {
            if (this.PendingInstallationProgressChanged != null)
            {
                this.PendingInstallationProgressChanged(this, System.EventArgs.Empty);
            }
        }

        private void RaiseCurrentInstallationProgressDeterminateChanged()
        {
            if (this.CurrentInstallationProgressDeterminateChanged != null)
            {
                this.CurrentInstallationProgressDeterminateChanged(this, System.EventArgs.Empty);
            }
        }
    }
}
