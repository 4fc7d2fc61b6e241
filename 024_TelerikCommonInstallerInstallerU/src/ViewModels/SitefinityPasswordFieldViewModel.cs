/*
 * Holds the password the user re-enters for the current login. Every edit runs a cheap check that
 * only flags an empty value. Validate adds a check with AuthenticationService against the current
 * login and raises PropertyChanged so the error reaches the UI.
 */
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class SitefinityPasswordFieldViewModel : ViewModelBase
    {
        private const string SitefinityPasswordFieldName = "SitefinityPassword";

        private string sitefinityPassword;

        public string SitefinityPassword
        {
            get
            {
                return this.sitefinityPassword;
            }
            set
            {
                if (this.sitefinityPassword == value)
                {
                    return;
                }

                sitefinityPassword = value;
                ValidateOnChanged();
                // The constant matches the property name, so bindings on SitefinityPassword
                // refresh after the error is updated.
                RaisePropertyChanged(SitefinityPasswordFieldName);
            }
        }

        /// <summary>
        /// Full check, meant to run on demand. It clears the old error, rejects an empty value,
        /// then asks AuthenticationService to confirm the password, and stops at the first failure.
        /// </summary>
        public void Validate()
        {
            ClearError(SitefinityPasswordFieldName);

            if (string.IsNullOrEmpty(this.SitefinityPassword))
            {
                SetError(SitefinityPasswordFieldName, "Please confirm your password");
                RaisePropertyChanged(SitefinityPasswordFieldName);
                return;
            }

            if (!AuthenticationService.Instance.ConfirmPasswordForCurrentLogin(this.SitefinityPassword))
            {
                SetError(SitefinityPasswordFieldName, "Entered password is incorrect");
                RaisePropertyChanged(SitefinityPasswordFieldName);
            }
        }

        /// <summary>
        /// Runs on every edit and does not call AuthenticationService; it only sets or clears the
        /// empty-password error.
        /// </summary>
        private void ValidateOnChanged()
        {
            ClearError(SitefinityPasswordFieldName);

            if (string.IsNullOrEmpty(this.SitefinityPassword))
            {
                SetError(SitefinityPasswordFieldName, "Please confirm your password");
            }
        }
    }
}
