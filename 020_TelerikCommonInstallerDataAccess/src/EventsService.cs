/*
 * Sends installer telemetry events to a tracking REST endpoint. Each public Log method hands its
 * event to LogEvent, which wraps it with the session id and the log source, serializes it to JSON
 * and POSTs it through the injected IRestClient. The endpoint URL is fixed in the constructor. The
 * consent provider is optional and can be set at any time: it is read again for every event, so a
 * change in consent applies from the next event on, and until a provider is set every request runs
 * anonymously.
 */
namespace Telerik.CommonInstaller.DataAccess
{
    using System;
    using System.Net;
    using Newtonsoft.Json;
    using Telerik.CommonInstaller.DataAccess.Events;
    using Telerik.CommonInstaller.DataAccess.Helpers;
    using Telerik.CommonInstaller.DataAccess.Privacy;
    using Telerik.REST.Client;

    public class EventsService : IEventsService
    {
        private readonly IRestClient restClient;
        private readonly string logSource;
        private readonly string eventsEndpoint;

        private IPrivacyAgreementConsentProvider privacyAgreementConsentProvider;

        /// <summary>
        /// Builds the endpoint from the base URL by plain string joining, so a base whose
        /// AbsoluteUri is .../api/ gives .../api/tracking/v1/events.
        /// </summary>
        public EventsService(IRestClient restClient, Uri trackingBaseUrl, string logSource)
        {
            this.restClient = restClient;
            this.logSource = logSource;

            this.eventsEndpoint = this.Combine(trackingBaseUrl, "/tracking/v1/events");

            // Turns off Nagle's algorithm for the endpoint's service point, so each small JSON
            // POST is sent at once instead of waiting to be combined with later data.
            ServicePointManager.FindServicePoint(new Uri(this.eventsEndpoint)).UseNagleAlgorithm = false;
        }

        /// <summary>
        /// Set the <see cref="IPrivacyAgreementConsentProvider" /> to be used when communicating with the
        /// Telerik services.
        /// </summary>
        /// <param name="privacyAgreementConsentProvider">An instance of <see cref="IPrivacyAgreementConsentProvider" /> to be
        /// used when determining the privacy concent of the user.</param>
        public void SetPrivacyAgreementConsentProvider(IPrivacyAgreementConsentProvider privacyAgreementConsentProvider)
        {
            // A null argument is ignored, so once a provider is set it cannot be cleared; passing
            // the same instance again changes nothing.
            if (privacyAgreementConsentProvider != null && this.privacyAgreementConsentProvider != privacyAgreementConsentProvider)
            {
                this.privacyAgreementConsentProvider = privacyAgreementConsentProvider;
            }
        }

        public void LogSessionStart(SessionStart data, Guid sessionId)
        {
            // Only session-start events are serialized with this extra converter; every other
            // event uses Json.NET's default conversion.
            this.LogEvent(data, sessionId, new ProducAdditionalInfoTrimmer());
        }

        public void LogSessionEnd(SessionEnd data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogBlockedProductInstallationIntention(BlockedProductInstallationIntention data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogUserSelection(UserSelection data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogUserCancelation(UserCancelation data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogDownloadStart(DownloadStart data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogDownloadEnd(DownloadEnd data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogInstallationStart(InstallationStart data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogInstallationEnd(InstallationEnd data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogUserAuthentication(UserAuthentication data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogFinalAction(FinalAction data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        public void LogStepTiming(StepTiming data, Guid sessionId)
        {
            this.LogEvent(data, sessionId);
        }

        private void LogEvent<TEvent>(TEvent data, Guid sessionId, params JsonConverter[] converters)
            where TEvent : ILogEvent
        {
            var eventData = new LogEvent<TEvent>(sessionId, data, this.logSource);

            // Consent is read per event, not cached, so the current answer of the provider decides
            // each request.
            var executeAnonymously = this.CheckShouldExecuteAnonymously();

            var json = JsonConvert.SerializeObject(eventData, converters);

            WebHeaderCollection responseHeaders;
            // The response headers are received but never used; the call is fire-and-forget from
            // this method's view.
            this.restClient.ExecuteRequest(this.eventsEndpoint, "POST", out responseHeaders, json, executeAnonymously: executeAnonymously, isIgnoringServicePointError: true);
        }

        private string Combine(Uri baseUrl, string relativeUrl)
        {
            // The null-coalescing guard stops StartsWith from throwing on null, and removing one
            // leading slash keeps it from doubling the slash at the end of the base URI.
            if ((relativeUrl ?? string.Empty).StartsWith("/"))
            {
                relativeUrl = relativeUrl.Substring(1);
            }

            return baseUrl.AbsoluteUri + relativeUrl;
        }

        private bool CheckShouldExecuteAnonymously()
        {
            if (this.privacyAgreementConsentProvider == null)
            {
                // With no provider, consent is treated as not given, so requests are anonymous by
                // default.
                return true;
            }

            return !this.privacyAgreementConsentProvider.ConsentProvided;
        }
    }
}
