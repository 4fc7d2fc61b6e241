/*
 * Adapts the shared authentication page view model for the web installer. When registration or
 * login succeeds, it records privacy consent, sends a tracking event naming which path succeeded,
 * and then lets the base class continue. The privacy collector and tracking client are injected,
 * and the dispatcher and product collection go straight to the base.
 */
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class WebInstallerAuthenticationPageViewModel : AuthenticationPageViewModelBase
    {
        private readonly RuntimeServiceClient trackingService;
        private readonly IPrivacyAgreementConsentCollector privacyAgreementConsentCollector;
        /// <summary>
        /// Holds the same instance that CreateLoginFormViewModel returns to the base class.
        /// </summary>
        private LoginFormViewModel loginForm;

        public WebInstallerAuthenticationPageViewModel(
            Dispatcher mainDispatcher, RuntimeServiceClient trackingService,
            ProductCollection productCollection,
            IPrivacyAgreementConsentCollector privacyAgreementConsentCollector)
            : base(mainDispatcher, productCollection)
        {
            this.PageName = "AuthenticationPage";
            // Fixed position of this page in the installer's page numbering.
            this.PageNumber = 3;
            this.trackingService = trackingService;
            this.privacyAgreementConsentCollector = privacyAgreementConsentCollector;
        }

        protected override LoginFormViewModel CreateLoginFormViewModel()
        {
            // Builds a new form on each call and replaces the stored reference.
            this.loginForm = new LoginFormViewModel(true);
            return this.loginForm;
        }

        protected override void OnRegistrationSuccessful()
        {
            // Consent is keyed on the country chosen in the registration form. Both the consent
            // call and the tracking call come before the base handler.
            this.privacyAgreementConsentCollector.CollectConsent(this.RegistrationForm.CountryField.Value);
            // The returned task is not awaited, so the base handler runs without waiting for the
            // log call to finish.
            this.trackingService.LogUserAuthenticationAsync("Registration");

            base.OnRegistrationSuccessful();
        }

        protected override void OnLoginSuccessful()
        {
            // After login there is no country field, so consent is collected using the current
            // access token from the authentication service.
            this.privacyAgreementConsentCollector.CollectConsent(AuthenticationService.Instance.CurrentAccessToken);
            this.trackingService.LogUserAuthenticationAsync("Login");

            base.OnLoginSuccessful();
        }
    }
}
