/*
 * Decides whether the user has agreed to the privacy agreement and exposes the answer through
 * ConsentProvided. A country picks the path, either looked up from an access token or given
 * directly. Users in an EU country, or with no known country, are shown the dialog and the answer
 * is reported as a metric; other users count as consenting without a dialog. Every step runs
 * inside SafelyExecute, so any exception is reported under one error category and leaves
 * ConsentProvided false instead of reaching the caller.
 */
using System;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataAccess.Privacy;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.InstallerUIBase.Privacy
{
    /// <summary>
    /// Implements both the collecting and the providing interface, so one instance can run the
    /// dialog and later answer whether consent was given.
    /// </summary>
    public class PrivacyAgreementConsentCollector : IPrivacyAgreementConsentCollector, IPrivacyAgreementConsentProvider
    {
        /// <summary>
        /// Metric name sent with the consent payload; it is protected so subclasses that override
        /// TrackConsentCollected can reuse it.
        /// </summary>
        protected const string ConsentCollectedMetric = "PrivacyAgreementConsentCollected";
        private const string ConsentCollectionErrorCategory = "PrivacyAgreementConsentCollecting";
        
        private readonly IPrivacyAgreementDialogService dialogService;
        private readonly IUserInfoService userInfoService;
        private readonly HandledErrorMetricsReporter handledErrorReporter;

        /// <summary>
        /// Supplies defaults for the other dependencies: a new UserInfoService, the shared
        /// RuntimeServiceClient.Instance and a new HandledErrorMetricsReporter.
        /// </summary>
        public PrivacyAgreementConsentCollector(IPrivacyAgreementDialogService dialogService)
            : this(dialogService, new UserInfoService(), RuntimeServiceClient.Instance, new HandledErrorMetricsReporter())
        {
            this.dialogService = dialogService;
        }

        public PrivacyAgreementConsentCollector(IPrivacyAgreementDialogService dialogService, IUserInfoService userInfoService, RuntimeServiceClient trackingService, HandledErrorMetricsReporter handledErrorReporter)
        {
            this.dialogService = dialogService;
            this.userInfoService = userInfoService;
            this.TrackingService = trackingService;
            this.handledErrorReporter = handledErrorReporter;
        }

        /// <summary>
        /// False until a CollectConsent call sets it, and reset to false by any exception caught in
        /// SafelyExecute.
        /// </summary>
        public bool ConsentProvided { get; protected set; }

        protected RuntimeServiceClient TrackingService { get; private set; }

        public void CollectConsent(AccessToken userAccessToken)
        {
            // Starts empty, so a failed country lookup still reaches CollectConsent with no
            // country. That path shows the dialog whenever a dialog service is present.
            string userCountry = string.Empty;
            this.SafelyExecute(() =>
            {
                userCountry = this.userInfoService.GetUserCountry(userAccessToken);
            });

            this.CollectConsent(userCountry);
        }

        public void CollectConsent(string country)
        {
            this.SafelyExecute(() =>
            {
                bool countryLoaded = !string.IsNullOrEmpty(country);
                bool isEuUser = countryLoaded && CountryService.CheckIsEUCountry(country);

                // Example: an empty country with a dialog service shows the dialog, and a
                // non-empty country outside the EU sets true with no dialog. An EU or empty
                // country without a dialog service lands in the final branch and sets false.
                if ((isEuUser || !countryLoaded) && this.dialogService != null)
                {
                    this.AskForConsent();
                    // Runs after AskForConsent so the metric payload carries the answer just
                    // given.
                    this.TrackConsentCollected();
                }
                else if (countryLoaded && !isEuUser)
                {
                    this.ConsentProvided = true;
                }
                else
                {
                    this.ConsentProvided = false;
                }
            });
        }

        protected virtual void AskForConsent()
        {
            var viewModel = this.CreatePrivacyAgreementDialogViewModel();
            this.dialogService.ShowPrivacyAgreementDialog(viewModel);

            // Read only after the dialog call returns, so ConsentProvided takes whatever the
            // dialog left in the view model.
            this.ConsentProvided = viewModel.ConsentGiven;
        }

        protected virtual PrivacyAgreementDialogViewModel CreatePrivacyAgreementDialogViewModel()
        {
            return new PrivacyAgreementDialogViewModel();
        }

        protected virtual void TrackConsentCollected()
        {
            var payload = PayloadFactory.GetPrivacyAgreementConsentCollectedPayload(this.ConsentProvided);
            this.TrackingService.ReportMetricsAsync(ConsentCollectedMetric, payload);
        }

        /// <summary>
        /// Any exception from the action resets ConsentProvided to false, including one thrown by
        /// tracking after the dialog was already answered.
        /// </summary>
        protected void SafelyExecute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                this.handledErrorReporter.ReportAsync(ex, ConsentCollectionErrorCategory);
                this.ConsentProvided = false;
            }
        }
    }
}
