using System;
using Telerik.CommonInstaller.DataAccess.Events;

namespace Telerik.CommonInstaller.DataAccess
{
    public interface IEventsService
    {
        /// <summary>
        /// From the Privacy Agreement page we are listening to the PrivacyAgreementConsentProvided event which set BI to be on.
        /// Until then no metrics for the session are resent to api.
        /// </summary>
        /// <param name="privacyAgreementConsentProvider"></param>
        void SetPrivacyAgreementConsentProvider(Privacy.IPrivacyAgreementConsentProvider privacyAgreementConsentProvider);

        void LogSessionStart(SessionStart data, Guid sessionId);

        void LogSessionEnd(SessionEnd data, Guid sessionId);

        void LogUserSelection(UserSelection data, Guid sessionId);

        void LogBlockedProductInstallationIntention(BlockedProductInstallationIntention data, Guid sessionId);

        void LogUserCancelation(UserCancelation data, Guid sessionId);

        void LogDownloadStart(DownloadStart data, Guid sessionId);

        void LogDownloadEnd(DownloadEnd data, Guid sessionId);

        void LogInstallationStart(InstallationStart data, Guid sessionId);

        void LogInstallationEnd(InstallationEnd data, Guid sessionId);

        void LogUserAuthentication(UserAuthentication data, Guid sessionId);

        void LogFinalAction(FinalAction data, Guid sessionId);

        void LogStepTiming(StepTiming data, Guid sessionId);
    }
}
