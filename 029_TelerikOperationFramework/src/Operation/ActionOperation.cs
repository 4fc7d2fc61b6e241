/*
 * Runs a delegate as an operation on a thread-pool thread and reports its outcome as completion or
 * failure.
 */
using System;

namespace Telerik.OperationFramework.Operation
{
    public class ActionOperation : OperationBase
    {
        Action action;
        bool ignoreErrors;

        public ActionOperation(ActionOperationStartInfo startInfo)
        {
            this.action = startInfo.Action;
            this.ignoreErrors = startInfo.IgnoreErrors;
        }

        protected override void OnStartAsync()
        {
            // BeginInvoke queues the action and returns at once, so Started is reported before the
            // action may have begun.
            action.BeginInvoke(this.Callback, null);
            this.OnStarted();
        }

        protected override void OnCancelAsync()
        {
            // Cancelled is reported at once; the queued action is not interrupted, and Callback
            // still runs when it ends.
            OnCancelled();
        }

        private void Callback(IAsyncResult asyncResult)
        {
            try
            {
                // EndInvoke rethrows whatever the action threw; with IgnoreErrors set, that is
                // reported as completion instead of failure.
                action.EndInvoke(asyncResult);
            }
            catch (Exception x)
            {
                if (this.ignoreErrors)
                {
                    this.OnCompleted();
                }
                else
                {
                    this.OnFailed(new ErrorDetails(x));
                }
                return;
            }
            this.OnCompleted();
        }
    }
}
