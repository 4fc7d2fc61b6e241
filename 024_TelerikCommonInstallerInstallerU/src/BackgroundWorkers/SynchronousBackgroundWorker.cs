/*
 * Raises DoWork and then RunWorkerCompleted in turn on the calling thread, so all work and
 * completion handlers have finished before RunWorkerAsync returns.
 */
using System.ComponentModel;

namespace Telerik.CommonInstaller.InstallerUIBase.BackgroundWorkers
{
    /// <summary>
    /// Implementation of IBackgroundWorker interface that runs its job immediately on the calling thread.
    /// </summary>
    public class SynchronousBackgroundWorker : IBackgroundWorker
    {
        public event DoWorkEventHandler DoWork;

        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public void RunWorkerAsync()
        {
            var doWorkEventArgs = new DoWorkEventArgs(null);
            this.OnDoWork(doWorkEventArgs);

            // Whatever Result the DoWork handlers set is passed on to the completion handlers,
            // while error is always null and cancelled always false. An exception thrown by a
            // DoWork handler therefore propagates out of RunWorkerAsync, and RunWorkerCompleted is
            // never raised.
            var runWorkerCompletedEventArgs = new RunWorkerCompletedEventArgs(doWorkEventArgs.Result, null, false);
            this.OnRunWorkerCompleted(runWorkerCompletedEventArgs);
        }

        protected virtual void OnDoWork(DoWorkEventArgs e)
        {
            var handler = this.DoWork;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            var handler = this.RunWorkerCompleted;

            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
