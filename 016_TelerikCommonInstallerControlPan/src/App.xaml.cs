/*
 * Runs the notifier's start-up. It opens a session, loads the saved sign-in data and, for a
 * signed-in user, counts subscription notices and available updates. A sign-in metric is always
 * sent with whatever was found, and then the app either keeps a tray icon alive or shuts down at
 * once. Any failure is sorted into a connectivity report or a general error report, after which
 * the session ends as a failure and the app exits.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Notifier.Helpers;
using Telerik.CommonInstaller.ControlPanel.Notifier.WinFormsComponents;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataAccess.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier
{
    public partial class App
    {
        private const string ControlPanelNotifierInstallerCollectionCode = "CP";
        private const string ApplicationName = "ControlPanelNotifier";
        private const SecurityProtocolType SecurityProtocolTypeTLS12 = SecurityProtocolType.Tls12;
        private NotificationIcon notificationIcon;
        
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            RuntimeServiceClient.InitializeService(ApplicationName);

            try
            {
                // The OR keeps any protocols that are already enabled and adds TLS 1.2; a failure
                // here is ignored so that start-up carries on.
                ServicePointManager.SecurityProtocol |= SecurityProtocolTypeTLS12;
            }
            catch
            {
            }

            try
            {
                SessionService.Instance.StartSession(ControlPanelNotifierInstallerCollectionCode, ControlPanelNotifierInstallerCollectionCode);
                var availableOptions = new List<string>();

                var subscriptionsCount = 0;
                var updatesCount = 0;

                var loginDetails = AuthenticationService.Instance.LoadLoginData();
                // Only a stored login whose hash is remembered counts as signed in. Otherwise both
                // counts stay 0, the options stay empty, and the app shuts down after the metric
                // is sent.
                var isAuthenticated = loginDetails != null && loginDetails.IsHashRemembered;
                if (isAuthenticated)
                {
                    // The saved access token is handed to the downloads service before the two
                    // checks below.
                    RuntimeServiceClient.Instance.DownloadsService.SetUserAccessToken(AuthenticationService.Instance.CurrentAccessToken);
                    // Subscriptions are checked before updates, which fixes the order of the names
                    // in the AvailableOptions metric.
                    subscriptionsCount = GetSubscriptionsCount();
                    if (subscriptionsCount != 0)
                    {
                        availableOptions.Add("Subscriptions");
                    }

                    updatesCount = GetUpdatesCount();
                    if (updatesCount != 0)
                    {
                        availableOptions.Add("Updates");
                    }
                }

                var payload = Helpers.PayloadFactory.GetAuthPayload(isAuthenticated, availableOptions);
                // Sent synchronously on every successful run, signed in or not, before deciding
                // whether to stay open.
                RuntimeServiceClient.Instance.ReportMetrics(Helpers.PayloadFactory.ControlPanelNotifierAuthMetricType, payload);

                if (availableOptions.Count > 0)
                {
                    // Returning without Shutdown keeps the app running with only the tray icon
                    // until RequestClose fires.
                    TryInitializeNotifyIcon(updatesCount, subscriptionsCount);
                    return;
                }

                Current.Shutdown();
            }
            catch (Exception exception)
            {
                // When the helper finds a ConnectivityException within the caught exception, the
                // failing URL is reported; everything else goes to the handled-error report.
                if (exception.GetInnerMostExceptionOfType<ConnectivityException>() != null)
                {
                    SendConnectivityErrorMetricsAndShutdown(exception, "ConnectivityError");

                    return;
                }

                SendHandledErrorMetricsAndShutdown(exception, "ControlPanelNotifierError");
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Null when start-up ended before the icon was created.
            if (notificationIcon != null)
            {
                // Disposing the icon removes it from the tray so that it does not linger after
                // exit.
                notificationIcon.DisposeIcon();
            }

            EndSession(SessionEndReasonType.AppExiting);
            base.OnExit(e);
        }

        private ConfigurationFileLocator CreateConfigurationFileLocator()
        {
            var configurationFileLocator = new ConfigurationFileLocator(new DownloadsService(RuntimeServiceClient.Instance.RestClient,
                new Uri(RuntimeServiceClient.Instance.ClientSettings.DownloadsServicesBaseUrl),
                new Uri(RuntimeServiceClient.Instance.ClientSettings.TrackingServicesBaseUrl),
                ApplicationName));

            return configurationFileLocator;
        }

        private int GetUpdatesCount()
        {
            return new UpdatesChecker(ControlPanelNotifierInstallerCollectionCode).GetUpdatesCount();
        }

        private int GetSubscriptionsCount()
        {
            var subscriptionNotificationsChecker = new SubscriptionNotificationsChecker(SubscriptionConstants.DefaultOffset);
            var subscriptions = subscriptionNotificationsChecker.GetSubscriptions();

            // The result is the number of subscriptions the checker returns for the default
            // offset.
            return subscriptions.Count;
        }

        private void TryInitializeNotifyIcon(int updatesCount, int subscriptionsCount)
        {
            try
            {
                notificationIcon = new NotificationIcon(updatesCount, subscriptionsCount);
                // Both the launch actions and the close item end the app through this handler.
                notificationIcon.RequestClose += Current.Shutdown;
            }
            catch (Exception exception)
            {
                // If the icon cannot be created, the error is reported and the app exits instead
                // of running with nothing visible.
                SendHandledErrorMetricsAndShutdown(exception, "ControlPanelNotifierIconError");
            }
        }

        private void EndSession(SessionEndReasonType sessionEndReasonType)
        {
            SessionService.Instance.EndSession(sessionEndReasonType, false);
        }

        private void SendConnectivityErrorMetricsAndShutdown(Exception e, string metricsType)
        {
            var urlRetriever = new UrlRetriever();
            // The metric carries the failing URL and the innermost exception message. The stack
            // trace is sent separately as an error under the same type name.
            var metricsPayload = new Dictionary<string, object> { { "URL", urlRetriever.GetUrl(e) }, { "Exception", MetricsHelper.GetInnerMostExceptionMessage(e) } };
            var stackTracePayload = DataAccess.Helpers.PayloadFactory.GetStackTracePayload(e);

            RuntimeServiceClient.Instance.ReportMetrics(metricsType, metricsPayload);
            RuntimeServiceClient.Instance.ReportError(metricsType, stackTracePayload);

            // The session is ended as a failure before Shutdown, and Shutdown then runs OnExit.
            EndSession(SessionEndReasonType.Failure);
            Current.Shutdown();
        }

        private void SendHandledErrorMetricsAndShutdown(Exception e, string handledErrorCategory)
        {
            new HandledErrorMetricsReporter().Report(e, handledErrorCategory);

            EndSession(SessionEndReasonType.Failure);
            Current.Shutdown();
        }
    }
}
