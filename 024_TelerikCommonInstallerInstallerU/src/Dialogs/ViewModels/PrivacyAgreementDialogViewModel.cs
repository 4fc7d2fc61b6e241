/*
 * View model for a privacy agreement dialog. Accepting sets ConsentGiven to true, declining sets
 * it to false, and both then close the assigned View. Callers read ConsentGiven after the view
 * closes; it stays false if the view is closed any other way.
 */
using System.Windows.Input;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class PrivacyAgreementDialogViewModel : ViewModelBase
    {
        public PrivacyAgreementDialogViewModel()
        {
            this.AcceptPrivacyAgreementCommand = new DelegateCommand(this.AcceptPrivacyAgreement);
            this.DeclinePrivacyAgreementCommand = new DelegateCommand(this.DeclinePrivacyAgreement);
        }

        public bool ConsentGiven
        {
            get;
            private set;
        }

        public IView View
        {
            get;
            set;
        }

        public ICommand AcceptPrivacyAgreementCommand
        {
            get;
            private set;
        }

        public ICommand DeclinePrivacyAgreementCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Consent is recorded before closing, so it is already set when the view closes. View must
        /// be assigned before either command runs.
        /// </summary>
        private void AcceptPrivacyAgreement()
        {
            this.ConsentGiven = true;
            this.View.Close();
        }

        private void DeclinePrivacyAgreement()
        {
            this.ConsentGiven = false;
            this.View.Close();
        }
    }
}
