/*
 * Collects a user's privacy-agreement consent and keeps it in step with the settings repository.
 * If a consent value is already saved for the email, that value is reused. Otherwise the base
 * collector runs, and the answer is saved only when a dialog was actually shown. While subscribed
 * to SettingsSaved, later changes made in settings update ConsentProvided and report a metric
 * tagged with the settings source, whereas dialog answers are tagged with the dialog source. The
 * email from the latest CollectConsent call is state shared with the event handler, so
 * CollectConsent must run before saves are handled.
 */
using System;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.ControlPanel.Privacy
{
    internal class ControlPanelPrivacyAgreementConsentCollector : PrivacyAgreementConsentCollector, IControlPanelPrivacyAgreementConsentCollector
    {
        /// <summary>
        /// These source tags go into the metric payload and separate consent given in the dialog
        /// from consent changed later in settings.
        /// </summary>
        private const string PrivacyAgreementDialogSource = "PrivacyAgreementDialog";
        private const string PrivacySettingsSource = "PrivacySettings";

        private readonly ISettingsRepository settingsRepository;
        /// <summary>
        /// Prevents attaching OnSettingsSaved twice, which would make each save run the handler and
        /// report the metric twice.
        /// </summary>
        private bool subscribedForSettingsSaved;
        /// <summary>
        /// Reset at the start of each CollectConsent call and set by the AskForConsent override, so
        /// it tells whether this call's base collection showed the dialog.
        /// </summary>
        private bool askedForConsent;
        /// <summary>
        /// OnSettingsSaved reads the consent saved for this email, which is the one from the most
        /// recent CollectConsent call.
        /// </summary>
        private string userEmailCollectedConsentFor;
        
        public ControlPanelPrivacyAgreementConsentCollector(IPrivacyAgreementDialogService dialogService, ISettingsRepository settingsRepository) : base(dialogService)
        {
            this.settingsRepository = settingsRepository;
        }

        public ControlPanelPrivacyAgreementConsentCollector(
            IPrivacyAgreementDialogService dialogService,
            IUserInfoService userInfoService,
            RuntimeServiceClient trackingService,
            HandledErrorMetricsReporter handledErrorReporter,
            ISettingsRepository settingsRepository) : base(dialogService, userInfoService, trackingService, handledErrorReporter)
        {
            this.settingsRepository = settingsRepository;
        }

        public void CollectConsent(AccessToken userAccessToken, string userEmail)
        {
            this.SafelyExecute(() =>
            {
                // Reset first so that a true value left over from an earlier call cannot cause
                // this call to save.
                this.askedForConsent = false;
                this.userEmailCollectedConsentFor = userEmail;

                // A saved value takes priority: no dialog is shown and nothing is saved again, but
                // the subscription is kept so later edits in settings are still tracked.
                if (this.settingsRepository.CheckPrivacyAgreementConsentSettingSaved(userEmail))
                {
                    this.ConsentProvided = this.settingsRepository.GetPrivacyAgreementConsentSetting(userEmail);
                    this.SubscribeForConsentSettingChanged();
                    return;
                }

                base.CollectConsent(userAccessToken);

                // When no dialog was shown, nothing is saved for this email and the SettingsSaved
                // handler is detached.
                if (this.askedForConsent)
                {
                    this.settingsRepository.SavePrivacyAgreementConsentSetting(this.userEmailCollectedConsentFor,
                        this.ConsentProvided);
                    this.SubscribeForConsentSettingChanged();
                }
                else
                {
                    this.UnsubscribeForConsentSettingChanged();
                }
            });
        }

        protected override void AskForConsent()
        {
            base.AskForConsent();
            // The flag is set only after the base call returns, so it stays false if that call
            // throws.
            this.askedForConsent = true;
        }

        /// <summary>
        /// Dialog answers and settings changes report under the same metric name and differ only in
        /// the source tag.
        /// </summary>
        protected override void TrackConsentCollected()
        {
            var payload = PayloadFactory.GetPrivacyAgreementConsentCollectedPayload(this.ConsentProvided, PrivacyAgreementDialogSource);
            this.TrackingService.ReportMetricsAsync("PrivacyAgreementConsentCollected", payload);
        }

        private void SubscribeForConsentSettingChanged()
        {
            if (!this.subscribedForSettingsSaved)
            {
                this.settingsRepository.SettingsSaved += this.OnSettingsSaved;
                this.subscribedForSettingsSaved = true;
            }
        }

        private void UnsubscribeForConsentSettingChanged()
        {
            if (this.subscribedForSettingsSaved)
            {
                this.settingsRepository.SettingsSaved -= this.OnSettingsSaved;
                this.subscribedForSettingsSaved = false;
            }
        }

        /// <summary>
        /// Runs after each settings save; comparing with the current value keeps saves that leave
        /// consent unchanged from reporting a metric.
        /// </summary>
        private void OnSettingsSaved(object sender, EventArgs e)
        {
            var consentProvided = this.settingsRepository.GetPrivacyAgreementConsentSetting(this.userEmailCollectedConsentFor);
            if (this.ConsentProvided != consentProvided)
            {
                this.ConsentProvided = consentProvided;
                this.TrackConsentChangedInSettings();
            }
        }
        private void TrackConsentChangedInSettings()
        {
            var payload = PayloadFactory.GetPrivacyAgreementConsentCollectedPayload(this.ConsentProvided, PrivacySettingsSource);
            this.TrackingService.ReportMetricsAsync("PrivacyAgreementConsentCollected", payload);
        }
    }
}
