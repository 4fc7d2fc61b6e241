using System.ComponentModel;

namespace Telerik.CommonInstaller.InstallerUIBase.BackgroundWorkers
{
    /// <summary>
    /// Abstraction over BackgroundWorker, so that it can be substituted in unit tests.
    /// </summary>
    public interface IBackgroundWorker
    {
        event DoWorkEventHandler DoWork;
        event RunWorkerCompletedEventHandler RunWorkerCompleted;
        void RunWorkerAsync();
    }
}
