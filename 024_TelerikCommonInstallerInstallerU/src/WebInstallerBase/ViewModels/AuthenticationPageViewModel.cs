/*
 * Authentication page model that decides which of its login and registration forms shows
 * validation errors, based on which form has input.
 */
using System;
using System.Windows.Threading;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    public class AuthenticationPageViewModel : AuthenticationPageViewModelBase
    {
        public AuthenticationPageViewModel(Dispatcher mainDispatcher)
            : base(mainDispatcher)
        {
            RegistrationForm.IsEmptyChanged += Form_IsEmptyChanged;
            LoginForm.IsEmptyChanged += Form_IsEmptyChanged;
        }

        /// <summary>
        /// Runs when either form changes between empty and filled. The login form wins: once it has
        /// input, only its errors show. Registration errors show only while the login form is
        /// empty. With both forms empty, both show errors.
        /// </summary>
        private void Form_IsEmptyChanged(object sender, EventArgs e)
        {
            if (!LoginForm.IsEmpty)
            {
                LoginForm.ShouldPushValidationToUI = true;
                RegistrationForm.ShouldPushValidationToUI = false;
            }
            else if (!RegistrationForm.IsEmpty)
            {
                LoginForm.ShouldPushValidationToUI = false;
                RegistrationForm.ShouldPushValidationToUI = true;
            }
            else
            {
                LoginForm.ShouldPushValidationToUI = true;
                RegistrationForm.ShouldPushValidationToUI = true;
            }
        }
    }
}
