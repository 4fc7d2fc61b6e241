/*
 * Adapts a real System.ComponentModel.BackgroundWorker to IBackgroundWorker, so the work runs on a
 * background thread. Handlers added or removed through the wrapper attach to, or detach from, its
 * one private worker directly, and RunWorkerAsync simply starts that worker.
 */
using System.ComponentModel;

namespace Telerik.CommonInstaller.InstallerUIBase.BackgroundWorkers
{
    public class BackgroundWorkerWrapper : IBackgroundWorker
    {
        private readonly BackgroundWorker backgroundWorker = new BackgroundWorker();

        public event DoWorkEventHandler DoWork
        {
            add { this.backgroundWorker.DoWork += value; }
            remove { this.backgroundWorker.DoWork -= value; }
        }

        public event RunWorkerCompletedEventHandler RunWorkerCompleted
        {
            add { this.backgroundWorker.RunWorkerCompleted += value; }
            remove { this.backgroundWorker.RunWorkerCompleted -= value; }
        }

        public void RunWorkerAsync()
        {
            this.backgroundWorker.RunWorkerAsync();
        }
    }
}
