/*
 * Runs the sign-in page. LoginCommand attempts a login with the entered email and password.
 * InstallCommand, once the user is authorized, logs the login, optionally sets up the NuGet
 * package source, collects privacy consent with the current access token and then reports success.
 * If the user is not authorized, it only shows a hint. Any exception from the NuGet setup is
 * reported and swallowed, so it never stops the install.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class WebInstallerLoginOnlyAuthenticationPageViewModel : LoginOnlyAuthenticationPageViewModelBase
    {
        /// <summary>
        /// The metric name sent after the package source setup finishes.
        /// </summary>
        private const string NugetFeedRegisteredMetric = "NugetFeedRegistered";

        private readonly IRuntimeServiceClient trackingService;
        private readonly IPrivacyAgreementConsentCollector privacyAgreementConsentCollector;
        private readonly INuGetConfigurationOperator nuGetConfigurationOperator;
        private readonly INuGetConfigMigrationOperator nuGetConfigMigrationOperator;

        private readonly DelegateCommand loginCommandDelegate;
        private readonly DelegateCommand installCommandDelegate;

        public WebInstallerLoginOnlyAuthenticationPageViewModel(
            Dispatcher mainDispatcher,
            IRuntimeServiceClient trackingService,
            IPrivacyAgreementConsentCollector privacyAgreementConsentCollector,
            INuGetConfigurationOperator nuGetConfigurationOperator,
            INuGetConfigMigrationOperator nuGetConfigMigrationOperator) : base(mainDispatcher)
        {
            this.PageName = "AuthenticationPage";
            // The page number is fixed at 3 regardless of which pages come before it.
            this.PageNumber = 3;
            this.trackingService = trackingService;
            this.privacyAgreementConsentCollector = privacyAgreementConsentCollector;
            this.nuGetConfigurationOperator = nuGetConfigurationOperator;
            this.nuGetConfigMigrationOperator = nuGetConfigMigrationOperator;

            // The hint starts hidden and is hidden again on every login attempt. Only an install
            // attempt without authorization brings it back.
            this.TooltipHintVisible = false;

            this.loginCommandDelegate = new DelegateCommand(OnLogin);
            this.installCommandDelegate = new DelegateCommand(OnInstall);
        }

        /// <summary>
        /// The feed choice made on the options page, handed over by the page repository.
        /// </summary>
        public bool ShouldSetupNuGetFeed { get; set; }

        public ICommand LoginCommand
        {
            get
            {
                return this.loginCommandDelegate;
            }
        }

        public ICommand InstallCommand
        {
            get
            {
                return this.installCommandDelegate;
            }
        }

        /// <summary>
        /// Does nothing if either login field is null. Otherwise it backs up the config first, adds
        /// the vendor source if missing, stores credentials only when they are not remembered,
        /// removes legacy sources, then sends a metric.
        /// </summary>
        private void SetupTelerikNuGetFeed()
        {
            if (this.LoginForm.EmailField != null && this.LoginForm.PasswordField != null)
            {
                try
                {
                    this.nuGetConfigurationOperator.BackupConfigFile();

                    // Adding happens only when the source is missing, so repeated runs do not add
                    // a duplicate.
                    if (this.nuGetConfigurationOperator.CheckIsTelerikSourceAvailble() == false)
                    {
                        this.nuGetConfigurationOperator.AddTelerikSource();
                    }

                    if (this.LoginForm.AreCredentialsRemembered == false)
                    {
                        var userName = this.LoginForm.EmailField.Value;
                        var secretContainer = this.LoginForm.PasswordField.Value;

                        this.SetupTelerikNuGetFeed(userName, secretContainer);
                    }

                    if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
                    {
                        this.nuGetConfigMigrationOperator.DeleteAllLegacyTelerikSources();
                    }

                    // Availability is checked again after the changes, so the metric reflects the
                    // final state of the config, not the state before setup.
                    var metricPayload = PayloadFactory.GetNugetSourceConfigurationPayload(this.nuGetConfigurationOperator.CheckIsTelerikSourceAvailble(), this.LoginForm.AreCredentialsRemembered);
                    // The returned task is not awaited, so a reporting failure is not caught by
                    // the catch below.
                    this.trackingService.ReportMetricsAsync(NugetFeedRegisteredMetric, metricPayload);
                }
                catch (Exception exc)
                {
                    var handledMetric = new HandledErrorMetricsReporter();
                    handledMetric.ReportAsync(exc, "NuGetConfigurationOperatorError");
                }
            }
        }

        private void SetupTelerikNuGetFeed(string username, string secret)
        {
            // An existing credential entry is left untouched. New credentials are written only
            // when no source with credentials is present yet.
            if (this.nuGetConfigurationOperator.CheckIsTelerikSourceWithCredentialsAvailble() == false)
            {
                this.nuGetConfigurationOperator.SetTelerikSourceCredentails(username, secret);
            }
        }

        private void OnLogin(object param)
        {
            this.TooltipHintVisible = false;

            // The two flags are passed as false on every login from this page.
            PerformLogin(
                this.LoginForm.EmailField.Value,
                this.LoginForm.PasswordField.Value,
                false,
                false);
        }

        private void OnInstall(object param)
        {
            // Without authorization, no tracking, feed setup or consent collection happens.
            if (this.IsAuthorized)
            {
                this.trackingService.LogUserAuthenticationAsync("Login");
                // The feed is set up before consent is collected and before success is signalled,
                // so a page reacting to success sees the updated config.
                if (this.ShouldSetupNuGetFeed)
                {
                    this.SetupTelerikNuGetFeed();
                }

                this.privacyAgreementConsentCollector.CollectConsent(AuthenticationService.Instance.CurrentAccessToken);
                this.OnLoginSuccessful();
            }
            else
            {
                // Called without awaiting, so the command returns while the hint is still being
                // shown.
                this.ShowNextButtonHintAsync();
            }
        }
    }
}
