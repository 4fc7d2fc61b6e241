/*
 * Wraps an operation state cookie whose tag is a TrackableOperationTag and mirrors its progress
 * into properties that raise change events. The constructor subscribes to the cookie's progress
 * and state events. Progress changes copy the message and, for determinate progress, the
 * percentage. State changes set the message to empty and the percentage to 100 once the operation
 * has failed, been cancelled or completed, and then raise OperationStateChanged. The four events
 * live in one EventHandlerList under separate key objects, and each private setter raises its
 * event only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Application.ProgressTracking
{
    public class OperationWrap
    {
        private IOperationStateCookie cookie;
        private IOperationSequenceCookie sequenceCookie;

        private string progressMessage;
        private int progressPercentage;
        private bool progressDeterminate;
        /// <summary>
        /// One list holds the handlers for all four events; each key object below selects one
        /// event's delegate chain.
        /// </summary>
        private EventHandlerList events = new EventHandlerList();
        private object progressDeterminateChangedEventKey = new object();
        private object progressPercentageChangedEventKey = new object();
        private object progressMessageChangedEventKey = new object();
        private object operationStateChangedEventKey = new object();

        public OperationWrap(IOperationStateCookie cookie, IOperationSequenceCookie sequenceCookie, ProductVersion product)
        {
            // OperationType later casts the tag without checking, so a cookie with any other tag
            // is rejected here; a null cookie fails even earlier, when Tag is read.
            if (cookie.Tag == null || !(cookie.Tag is TrackableOperationTag))
            {
                throw new System.InvalidOperationException(string.Format("{0} only supports trackable cookies.", this.GetType()));
            }

            this.Product = product;
            this.cookie = cookie;
            this.sequenceCookie = sequenceCookie;

            // Set on the field directly, so no ProgressDeterminateChanged is raised during
            // construction; the percentage starts at 0 and the message at null.
            this.progressDeterminate = true;

            this.cookie.OperationStateChanged += this.Cookie_OperationStateChanged;
            this.cookie.OperationProgressChanged += this.Cookie_OperationProgressChanged;
        }

        protected IOperationStateCookie Cookie
        {
            get { return this.cookie; }
        }

        /// <summary>
        /// Compares the wrapped cookies with Equals, not the wraps themselves, so two wraps around
        /// equal cookies count as the same operation.
        /// </summary>
        public bool CheckForEqualOperation(IEnumerable<OperationWrap> operations)
        {
            if (operations.Any(o => o.cookie.Equals(this.cookie)))
            {
                return true;
            }

            return false;
        }

        protected virtual void UpdateProgress()
        {
            // The message is copied on every progress change, whatever kind of progress the cookie
            // reports.
            this.ProgressMessage = this.cookie.OperationProgress.ProgressMessage;
            if (this.cookie.OperationProgress is DeterminateOperationProgress)
            {
                // The flag is set before the percentage, so a ProgressDeterminateChanged handler
                // still sees the previous percentage.
                this.ProgressDeterminate = true;
                this.ProgressPercentage = ((DeterminateOperationProgress)this.cookie.OperationProgress).ProgressPercentage;
            }
            else
            {
                // For indeterminate progress the percentage keeps its last value rather than being
                // reset.
                this.ProgressDeterminate = false;
            }
        }

        private void Cookie_OperationProgressChanged(object sender, System.EventArgs e)
        {
            this.UpdateProgress();
        }

        private void Cookie_OperationStateChanged(object sender, System.EventArgs e)
        {
            // If the sender is not a cookie, the finishing step is skipped, but
            // OperationStateChanged is still raised.
            IOperationStateCookie changedCookie = sender as IOperationStateCookie;
            if (changedCookie != null && this.CheckOperationFinished(changedCookie))
            {
                // Failed and cancelled operations are shown as 100 percent too, and the message
                // and percentage events fire before OperationStateChanged.
                this.ProgressMessage = string.Empty;
                this.ProgressPercentage = 100;
            }
            this.RaiseOperationStateChanged();
        }

        private bool CheckOperationFinished(IOperationStateCookie cookie)
        {
            return cookie.OperationState == OperationState.Failed ||
                   cookie.OperationState == OperationState.Cancelled ||
                   cookie.OperationState == OperationState.Completed;
        }

        /// <summary>
        /// Explicit accessors put handlers into the shared EventHandlerList instead of a separate
        /// delegate field for each event.
        /// </summary>
        public virtual event System.EventHandler ProgressDeterminateChanged
        {
            add { this.events.AddHandler(this.progressDeterminateChangedEventKey, value); }
            remove { this.events.RemoveHandler(this.progressDeterminateChangedEventKey, value); }
        }

        public virtual event System.EventHandler ProgressPercentageChanged
        {
            add { this.events.AddHandler(this.progressPercentageChangedEventKey, value); }
            remove { this.events.RemoveHandler(this.progressPercentageChangedEventKey, value); }
        }

        public virtual event System.EventHandler ProgressMessageChanged
        {
            add { this.events.AddHandler(this.progressMessageChangedEventKey, value); }
            remove { this.events.RemoveHandler(this.progressMessageChangedEventKey, value); }
        }

        public virtual event System.EventHandler OperationStateChanged
        {
            add { this.events.AddHandler(this.operationStateChangedEventKey, value); }
            remove { this.events.RemoveHandler(this.operationStateChangedEventKey, value); }
        }

        public bool ProgressDeterminate
        {
            get
            {
                return this.progressDeterminate;
            }

            private set
            {
                if (this.progressDeterminate == value)
                {
                    return;
                }

                this.progressDeterminate = value;
                this.RaiseProgressDeterminateChanged();
            }
        }

        public virtual int ProgressPercentage
        {
            get
            {
                return this.progressPercentage;
            }

            private set
            {
                if (this.progressPercentage == value)
                {
                    return;
                }

                this.progressPercentage = value;
                this.RaiseProgressPercentageChanged();
            }
        }

        public virtual string ProgressMessage
        {
            get
            {
                return this.progressMessage;
            }

            private set
            {
                // String equality here compares by value, and going from null to empty counts as a
                // change.
                if (this.progressMessage == value)
                {
                    return;
                }

                this.progressMessage = value;
                this.RaiseProgressMessageChanged();
            }
        }

        public virtual ProductVersion Product { get; private set; }

        public virtual OperationState OperationState
        {
            // Read from the cookie on each access, not stored in the wrap.
            get { return this.cookie.OperationState; }
        }

        public TrackableOperationType OperationType
        {
            // The cast always succeeds because of the constructor's tag check.
            get { return ((TrackableOperationTag)this.cookie.Tag).OperationType; }
        }

        public string Title
        {
            get { return this.cookie.OperationTitle; }
        }

        private void RaiseProgressPercentageChanged()
        {
            // The list returns null when no handler was added under this key; otherwise the
            // handlers run synchronously on the thread that set the property.
            EventHandler handler = this.events[this.progressPercentageChangedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }

        private void RaiseProgressDeterminateChanged()
        {
            EventHandler handler = this.events[this.progressDeterminateChangedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }

        private void RaiseProgressMessageChanged()
        {
            EventHandler handler = this.events[this.progressMessageChangedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }

        private void RaiseOperationStateChanged()
        {
            EventHandler handler = this.events[this.operationStateChangedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }
    }
}
