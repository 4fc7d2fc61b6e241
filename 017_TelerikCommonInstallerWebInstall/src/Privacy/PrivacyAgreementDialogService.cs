/*
 * Supplies the web installer's privacy-agreement dialog window. The base service holds the owner
 * window, and this subclass overrides only the creation hook so the window comes from the shared
 * DialogFactory.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.WebInstaller.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.Privacy
{
    public class PrivacyAgreementDialogService : PrivacyAgreementDialogServiceBase
    {
        public PrivacyAgreementDialogService(Window owner)
            : base(owner) { }

        /// <summary>
        /// Passes the view model to the factory and returns the window without showing it.
        /// </summary>
        protected override Window CreatePrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel)
        {
            return DialogFactory.Instance.CreatePrivacyAgreementDialog(viewModel);
        }
    }
}
