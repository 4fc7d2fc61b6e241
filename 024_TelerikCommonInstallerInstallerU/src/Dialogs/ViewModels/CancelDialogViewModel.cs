/*
 * Drives the dialog that asks whether to cancel. Each command records its choice as the view's
 * DialogResult and then closes the view, so the code that opened the view can read Minimize or
 * Abort.
 */
using System.Windows.Input;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class CancelDialogViewModel : ViewModelBase
    {
        private readonly IDialogView view;

        private readonly DelegateCommand minimize;
        private readonly DelegateCommand cancel;

        public CancelDialogViewModel(IDialogView view)
        {
            this.view = view;

            this.minimize = new DelegateCommand(this.Minimize);
            this.cancel = new DelegateCommand(this.Cancel);
        }

        public ICommand MinimizeCommand
        {
            get { return this.minimize; }
        }

        public ICommand CancelCommand
        {
            get { return this.cancel; }
        }

        private void Minimize(object param)
        {
            // The result is set before Close because DialogBase.ShowDialog reads DialogResult only
            // after the window has closed.
            this.view.DialogResult = DialogOption.Minimize;
            this.view.Close();
        }

        private void Cancel(object param)
        {
            this.view.DialogResult = DialogOption.Abort;
            this.view.Close();
        }
    }
}
