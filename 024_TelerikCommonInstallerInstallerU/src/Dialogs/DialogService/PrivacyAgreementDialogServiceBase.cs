/*
 * Shows the program's privacy agreement dialog over the owner; the dialog's view model records
 * the user's answer.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    /// <summary>
    /// The view model is handed to the subclass's dialog, which records the user's choice. The base
    /// only owns, centres and shows the dialog.
    /// </summary>
    public abstract class PrivacyAgreementDialogServiceBase : DialogServiceBase, IPrivacyAgreementDialogService
    {
        protected PrivacyAgreementDialogServiceBase(Window owner)
            : base(owner)
        {
        }

        public void ShowPrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel)
        {
            // The caller keeps the view model and reads the answer from it after this method
            // returns.
            var dialog = this.CreatePrivacyAgreementDialog(viewModel);
            this.InitializeWindow(dialog);
            // Blocks until the dialog closes. The return value is not used, because the answer
            // lives in the view model.
            dialog.ShowDialog();
        }

        /// <summary>
        /// Should return a new, unshown dialog bound to the given view model.
        /// </summary>
        protected abstract Window CreatePrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel);
    }
}
