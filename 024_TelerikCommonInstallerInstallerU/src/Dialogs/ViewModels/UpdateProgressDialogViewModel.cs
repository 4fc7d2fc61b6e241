/*
 * Progress of the control panel's self-update: the new installer's download progress, with a
 * cancel. The update is required: once its installer starts the program shuts down so it can be
 * replaced, and a cancelled update shuts the program down as well.
 */
using System;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.ControlPanel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class UpdateProgressDialogViewModel : ViewModelBase
    {
        private readonly SelfUpdater selfUpdater;
        private readonly Action shutdownAction;
        private int progress;

        public UpdateProgressDialogViewModel(SelfUpdater selfUpdater, Action shutdownAction)
        {
            this.selfUpdater = selfUpdater;
            this.shutdownAction = shutdownAction;
            this.CancelCommand = new DelegateCommand(this.Cancel);

            this.selfUpdater.DownloadProgressChanged += this.OnDownloadProgressChanged;
            this.selfUpdater.UpdateStarted += this.OnUpdateStarted;
        }

        public int Progress
        {
            get
            {
                return this.progress;
            }

            private set
            {
                if (this.progress == value)
                {
                    return;
                }

                this.progress = value;
                this.RaisePropertyChanged(nameof(this.Progress));
            }
        }

        public ICommand CancelCommand { get; private set; }

        public void StartUpdateAsync()
        {
            this.selfUpdater.StartUpdateAsync();
        }

        private void Cancel(object param)
        {
            this.selfUpdater.CancelDownload();
            this.shutdownAction();
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressEventArgs e)
        {
            this.Progress = e.DownloadProgress;
        }

        private void OnUpdateStarted(object sender, EventArgs e)
        {
            this.shutdownAction();
        }
    }
}
