/*
 * Implements IEventsService with every member left empty, so callers can hold an events service
 * when tracking is off without null checks, and nothing is serialized or sent. Calls are accepted
 * in any order and keep no state.
 */
namespace Telerik.CommonInstaller.DataAccess
{
    using System;
    using Telerik.CommonInstaller.DataAccess.Events;
    using Telerik.CommonInstaller.DataAccess.Privacy;

    /// <summary>
    /// Class used to implement the INullObject-pattern
    /// </summary>
    public class NullEventsService : IEventsService
    {
        public void LogBlockedProductInstallationIntention(BlockedProductInstallationIntention data, Guid sessionId)
        {
        }

        public void LogDownloadEnd(DownloadEnd data, Guid sessionId)
        {
        }

        public void LogDownloadStart(DownloadStart data, Guid sessionId)
        {
        }

        public void LogFinalAction(FinalAction data, Guid sessionId)
        {
        }

        public void LogInstallationEnd(InstallationEnd data, Guid sessionId)
        {
        }

        public void LogInstallationStart(InstallationStart data, Guid sessionId)
        {
        }

        public void LogSessionEnd(SessionEnd data, Guid sessionId)
        {
        }

        public void LogSessionStart(SessionStart data, Guid sessionId)
        {
        }

        public void LogStepTiming(StepTiming data, Guid sessionId)
        {
        }

        public void LogUserAuthentication(UserAuthentication data, Guid sessionId)
        {
        }

        public void LogUserCancelation(UserCancelation data, Guid sessionId)
        {
        }

        public void LogUserSelection(UserSelection data, Guid sessionId)
        {
        }

        /// <summary>
        /// The provider is discarded, because consent only matters when an event is actually sent,
        /// and none ever is.
        /// </summary>
        public void SetPrivacyAgreementConsentProvider(IPrivacyAgreementConsentProvider privacyAgreementConsentProvider)
        {
        }
    }
}
