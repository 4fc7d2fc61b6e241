/*
 * Backs the crash report dialog: it exposes the formatted report and error texts, validates an
 * optional email through IDataErrorInfo, and closes the view after ending the session. The Email
 * setter runs validation and raises change notifications, which the binding reads back through the
 * indexer and EmailValidationError. SendReportCommand does nothing while the error container holds
 * an error.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.ErrorReports;
using Telerik.CommonInstaller.Application.ErrorReports.Application;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class ApplicationErrorReporterViewModel: ViewModelBase, IDataErrorInfo
    {
        private readonly DelegateCommand offlineInstallersLinkCommand;
        private readonly ICommand sendReportCommand;
        private readonly IView view;
        private readonly IApplicationCrashErrorInfo errorInfo;
        private readonly ErrorContainer errors;
        private string email;

        public ApplicationErrorReporterViewModel(IApplicationCrashErrorInfo errorInfo, IView view)
        {
            this.errorInfo = errorInfo;
            // Report is captured once here, so later changes to errorInfo do not update it.
            this.Report = errorInfo.GetFormattedReport();
            this.view = view;
            this.offlineInstallersLinkCommand = new DelegateCommand(OpenOfflineInstallersPage);
            this.sendReportCommand = new DelegateCommand(SendErrorReport);
            this.errors = new ErrorContainer();
        }

        public virtual string Email
        {
            get
            {
                return this.email;
            }

            set
            {
                // Equal values return early, so setting the same text again neither revalidates
                // nor raises notifications.
                if (this.email == value)
                {
                    return;
                }

                this.email = value;
                this.ValidateEmailField();
                this.RaisePropertyChanged("Email");
                // EmailValidationError is computed from the error container, so it needs its own
                // notification after validation changes the errors.
                this.RaisePropertyChanged("EmailValidationError");
            }
        }

        public bool EmailValidationError
        {
            get { return this.errors.ContainsErrors; }
        }

        public virtual bool RequireEmail
        {
            // Evaluated on every read, so the requirement follows the current credential state
            // rather than the state at construction.
            get { return !AuthenticationService.Instance.UserCredentialsValid; }
        }

        public ICommand OfflineInstallersLinkCommand
        {
            get
            {
                return this.offlineInstallersLinkCommand;
            }
        }

        public ICommand SendReportCommand
        {
            get
            {
                return this.sendReportCommand;
            }
        }

        public string Report { get; private set; }

        public string Description
        {
            get { return this.errorInfo.ShortDescription; }
        }

        public string Details
        {
            get { return this.errorInfo.Details; }
        }

        public string Error
        {
            get
            {
                // Null means no object-level error, so only the per-property errors from the
                // indexer are reported.
                return null;
            }
        }

        public string this[string columnName]
        {
            get
            {
                return this.errors.GetError(columnName);
            }
        }

        private void ValidateEmailField()
        {
            // When email is not required, existing errors are left as they are rather than
            // cleared.
            if (!this.RequireEmail)
            {
                return;
            }

            this.errors.ClearError("Email");
            // An empty or spaces-only address passes; only a non-blank address that the validator
            // rejects is an error.
            if (!string.IsNullOrEmpty(this.Email.Trim(' ')) && !EmailValidator.CheckValidEmail(this.Email))
            {
                this.errors.SetError("Email", "Email is not valid");
            }
        }

        private void SendErrorReport(object parameter)
        {
            if (this.errors.ContainsErrors)
            {
                return;
            }

            try
            {
                // Exceptions from ending the session are swallowed, so the finally block always
                // closes the view.
                SessionService.Instance.EndSession(SessionEndReasonType.ApplicationCrash);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.view.Close();
            }
        }

        private void OpenOfflineInstallersPage(object param)
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.OfflineInstallersUri);
        }
    }
}
