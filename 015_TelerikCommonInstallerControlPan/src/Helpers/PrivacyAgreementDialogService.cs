/*
 * Ties the privacy agreement dialog service base to this application. The owner goes to the base
 * class, and the dialog is built by DialogFactory.Instance from the supplied view model.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class PrivacyAgreementDialogService : PrivacyAgreementDialogServiceBase
    {
        public PrivacyAgreementDialogService(Window owner)
            : base(owner)
        { }

        protected override Window CreatePrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel)
        {
            return DialogFactory.Instance.CreatePrivacyAgreementDialog(viewModel);
        }
    }
}
