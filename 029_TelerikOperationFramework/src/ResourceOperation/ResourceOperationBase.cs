/*
 * Operation that runs only while it holds a slot from an IResourcePool. Starting reports Suspended
 * and requests a slot asynchronously. When the pool grants a token, OnAcquired reports Started and
 * calls OnStartWork, unless a cancel arrived first. The workOperation lock orders acquiring,
 * cancelling and finishing, and each path through OnFinish gives the token back once one was
 * granted. Subclasses supply the four work hooks and may override ReleaseResource.
 */
using System;
using Telerik.OperationFramework.Operation;

namespace Telerik.OperationFramework.ResourceOperation
{
    public abstract class ResourceOperationBase : OperationBase
    {
        private readonly IResourcePool resourcePool;
        private readonly object workOperation = new object();
        /// <summary>
        /// cancelledBeforeWork marks a cancel that came before the token, working spans OnStartWork
        /// until cancel or finish, and cancelled makes later cancels no-ops.
        /// </summary>
        private bool cancelledBeforeWork = false;
        private bool working = false;
        private object resourceToken = null;
        private bool cancelled = false;

        protected abstract void OnWorkScheduled();
        protected abstract void OnStartWork();
        protected abstract void OnCancelWork();
        protected abstract void OnFinishWork();

        public ResourceOperationBase(IResourcePool resourcePool)
        {
            this.resourcePool = resourcePool;
        }

        protected override void OnStartAsync()
        {
            this.OnSuspended();
            // BeginInvoke lets the start return without waiting for the pool; an exception from
            // RequestResource surfaces in EndInvoke and is reported as failure.
            Action resourcePoolRequestResource = () => this.resourcePool.RequestResource(this.OnAcquired);
            AsyncCallback callback = (r) =>
            {
                try
                {
                    resourcePoolRequestResource.EndInvoke(r);
                }
                catch (Exception ex)
                {
                    this.OnFailed(new ErrorDetails(ex));
                }
            };
            resourcePoolRequestResource.BeginInvoke(callback, null);
            this.OnWorkScheduled();
        }

        protected override void OnFinish()
        {
            this.OnFinish(this.OnFinishWork);
        }

        protected override void OnCancel()
        {
            this.OnFinish(this.ReleaseResource);
        }

        protected override void OnFail(ErrorDetails errorDetails)
        {
            this.OnFinish(this.ReleaseResource);
        }

        protected void OnAcquired(object token)
        {
            this.resourceToken = token;
            lock (this.workOperation)
            {
                // Cancelled before the slot arrived: the grant is handed straight back through
                // OnFinish instead of starting work.
                if (this.cancelledBeforeWork)
                {
                    this.OnFinish(this.ReleaseResource);
                    return;
                }
                try
                {
                    this.OnStarted();
                    this.OnStartWork();
                    this.working = true;
                }
                catch (Exception ex)
                {
                    // An exception from OnStarted or OnStartWork is reported as failure, and
                    // working stays false.
                    this.OnFailed(new ErrorDetails(ex));
                }
            }
        }

        protected override void OnCancelAsync()
        {
            lock (this.workOperation)
            {
                if (this.cancelled)
                {
                    return;
                }
                // While working, the subclass is asked to stop through OnCancelWork and no
                // Cancelled is reported here; before work, Cancelled is reported at once and the
                // flag makes OnAcquired return the later grant.
                if (this.working)
                {
                    this.OnCancelWork();
                    this.working = false;
                }
                else
                {
                    this.cancelledBeforeWork = true;
                    this.OnCancelled();
                }
                this.cancelled = true;
            }
        }

        /// <summary>
        /// Empty hook run on the cancel and fail paths, before the token goes back to the pool.
        /// </summary>
        protected virtual void ReleaseResource()
        {
        }

        /// <summary>
        /// Runs the given hook under the lock so it cannot overlap OnAcquired or OnCancelAsync,
        /// then returns the token outside the lock; if no token was granted, nothing is released.
        /// </summary>
        private void OnFinish(Action onFinishWork)
        {
            lock (this.workOperation)
            {
                onFinishWork();
                this.working = false;
            }

            if (this.resourceToken != null)
            {
                this.resourcePool.ReleaseResource(this.resourceToken);
            }
        }
    }
}
