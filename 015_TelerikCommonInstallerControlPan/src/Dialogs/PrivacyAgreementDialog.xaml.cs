/*
 * Window that presents the privacy agreement. Create links a prepared view model both ways: the
 * view model gets the window as its View and can close it through IView, and the window uses the
 * view model as its DataContext. The hyperlink opens the privacy policy page in the browser.
 */
using System.Windows;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class PrivacyAgreementDialog : Window, IView
    {
        public PrivacyAgreementDialog()
        {
            InitializeComponent();
        }

        public static PrivacyAgreementDialog Create(PrivacyAgreementDialogViewModel viewModel)
        {
            PrivacyAgreementDialog result = new PrivacyAgreementDialog();
            viewModel.View = result;
            result.DataContext = viewModel;
            return result;
        }

        #region Events handlers

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The policy link goes to the browser service unchanged, without being escaped through
            // a Uri first.
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.PrivacyPolicyUri);
        }

        #endregion

        #region IView

        void IView.Close()
        {
            this.Close();
        }

        #endregion
    }
}
