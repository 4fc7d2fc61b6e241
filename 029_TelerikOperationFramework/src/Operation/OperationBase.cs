/*
 * Abstract base for an asynchronous operation. Derived classes implement OnStartAsync and
 * OnCancelAsync and report outcomes through the protected On* notifiers. For completion,
 * cancellation and failure, a notifier first runs a virtual hook and then raises the matching
 * internal event. All handlers live in one EventHandlerList keyed by private objects. Started,
 * Suspended, Completed, Cancelled and Failed are raised under syncLock, so those notifications for
 * one operation never overlap; progress is raised without the lock. Cancellation is reported at
 * most once, guarded by its own flag and lock.
 */
using System;
using System.ComponentModel;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.OperationFramework.Operation
{
    public abstract class OperationBase
    {
        /// <summary>
        /// Set by the first OnCancelled call; later calls see it and return without running
        /// OnCancel or raising Cancelled again.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// Serializes lifecycle hooks and their events so two outcomes are never raised at the same
        /// time for this operation.
        /// </summary>
        private object syncLock = new object();
        /// <summary>
        /// Guards only the cancelled flag, making its check-and-set atomic without holding
        /// syncLock.
        /// </summary>
        private object cancelledLock = new object();
        /// <summary>
        /// Holds every event's handlers; each event below uses its own key object to find its
        /// delegate here.
        /// </summary>
        private EventHandlerList events = new EventHandlerList();
        private object completedEventKey = new object();
        private object failedEventKey = new object();
        private object cancelledEventKey = new object();
        private object startedEventKey = new object();
        private object suspendedEventKey = new object();
        private object progressChangedChangedEventKey = new object();

        protected abstract void OnStartAsync();

        protected abstract void OnCancelAsync();

        /// <summary>
        /// Progress that callers can read before any ProgressChanged event; only derived classes
        /// can set it.
        /// </summary>
        public OperationProgress InitialProgress
        {
            get;
            protected set;
        }

        /// <summary>
        /// Called by OperationSequence to begin work; passes straight to the derived OnStartAsync.
        /// </summary>
        internal void StartAsync()
        {
            this.OnStartAsync();
        }

        /// <summary>
        /// Passes straight to the derived OnCancelAsync.
        /// </summary>
        internal void CancelAsync()
        {
            this.OnCancelAsync();
        }

        /// <summary>
        /// Builds the state cookie observers use for this operation; override to supply a different
        /// cookie.
        /// </summary>
        protected internal virtual IOperationStateCookie CreateCookie(string operationTitle)
        {
            return new OperationStateCookie(operationTitle, this);
        }

        /// <summary>
        /// Hook run under syncLock just before Completed is raised.
        /// </summary>
        protected virtual void OnFinish()
        {
        }

        /// <summary>
        /// Hook run under syncLock just before Cancelled is raised, and at most once.
        /// </summary>
        protected virtual void OnCancel()
        {
        }

        /// <summary>
        /// Hook run under syncLock with the same details that Failed then carries.
        /// </summary>
        protected virtual void OnFail(ErrorDetails errorDetails)
        {
        }

        protected void OnStarted()
        {
            lock (this.syncLock)
            {
                this.RaiseStarted();
            }
        }

        protected void OnSuspended()
        {
            lock (this.syncLock)
            {
                this.RaiseSuspended();
            }
        }

        /// <summary>
        /// Each call runs OnFinish and then raises Completed; there is no once-only flag as in
        /// OnCancelled.
        /// </summary>
        protected void OnCompleted()
        {
            lock (this.syncLock)
            {
                this.OnFinish();
                this.RaiseCompleted(new EventArgs());
            }
        }

        /// <summary>
        /// Example: two threads call this at once; the first sets cancelled and goes on, the second
        /// finds it true and returns, so OnCancel and Cancelled run once.
        /// </summary>
        protected void OnCancelled()
        {
            lock (this.cancelledLock)
            {
                if (this.cancelled)
                {
                    return;
                }

                this.cancelled = true;
            }

            // The flag lock is released before syncLock is taken, so the two locks are never held
            // together.
            lock (this.syncLock)
            {
                this.OnCancel();
                this.RaiseCancelled(new EventArgs());
            }
        }

        protected void OnFailed(ErrorDetails errorDetails)
        {
            lock (this.syncLock)
            {
                this.OnFail(errorDetails);
                this.RaiseFailed(new OperationFailedEventArgs(errorDetails));
            }
        }

        /// <summary>
        /// Raised without syncLock, so progress handlers may run while a lifecycle notification is
        /// under way.
        /// </summary>
        protected void OnProgressChanged(OperationProgress progress)
        {
            this.RaiseProgressChanged(progress);
        }

        /// <summary>
        /// Explicit accessors store handlers in the shared list; adding under a key that already
        /// has handlers combines the delegates.
        /// </summary>
        internal virtual event EventHandler<EventArgs> Completed
        {
            add
            {
                this.events.AddHandler(this.completedEventKey, value);
            }

            remove
            {
                this.events.RemoveHandler(this.completedEventKey, value);
            }
        }

        internal virtual event EventHandler<OperationFailedEventArgs> Failed
        {
            add
            {
                this.events.AddHandler(this.failedEventKey, value);
            }

            remove
            {
                this.events.RemoveHandler(this.failedEventKey, value);
            }
        }

        internal virtual event EventHandler<EventArgs> Cancelled
        {
            add
            {
                this.events.AddHandler(this.cancelledEventKey, value);
            }

            remove
            {
                this.events.RemoveHandler(this.cancelledEventKey, value);
            }
        }

        internal virtual event EventHandler Started
        {
            add
            {
                this.events.AddHandler(this.startedEventKey, value);
            }

            remove
            {
                this.events.RemoveHandler(this.startedEventKey, value);
            }
        }

        internal virtual event EventHandler Suspended
        {
            add
            {
                this.events.AddHandler(this.suspendedEventKey, value);
            }

            remove
            {
                this.events.RemoveHandler(this.suspendedEventKey,  value);
            }
        }

        internal virtual event EventHandler<ProgressChangedEventArgs> ProgressChanged
        {
            add
            {
                this.events.AddHandler(this.progressChangedChangedEventKey, value);
            }

            remove
            {
                this.events.RemoveHandler(this.progressChangedChangedEventKey, value);
            }
        }

        /// <summary>
        /// Looks up the combined delegate for the key; null means nobody subscribed, so nothing is
        /// raised.
        /// </summary>
        private void RaiseCompleted(EventArgs args)
        {
            EventHandler<EventArgs> handler = this.events[this.completedEventKey] as EventHandler<EventArgs>;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void RaiseFailed(OperationFailedEventArgs args)
        {
            EventHandler<OperationFailedEventArgs> handler = this.events[this.failedEventKey] as EventHandler<OperationFailedEventArgs>;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void RaiseCancelled(EventArgs args)
        {
            EventHandler<EventArgs> handler = this.events[this.cancelledEventKey] as EventHandler<EventArgs>;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void RaiseStarted()
        {
            EventHandler handler = this.events[this.startedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaiseSuspended()
        {
            EventHandler handler = this.events[this.suspendedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Wraps the progress in ProgressChangedEventArgs and passes it, with this operation as
        /// sender, to any subscribers.
        /// </summary>
        private void RaiseProgressChanged(OperationProgress progress)
        {
            ProgressChangedEventArgs args = new ProgressChangedEventArgs(progress);
            EventHandler<ProgressChangedEventArgs> handler = this.events[this.progressChangedChangedEventKey] as EventHandler<ProgressChangedEventArgs>;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
