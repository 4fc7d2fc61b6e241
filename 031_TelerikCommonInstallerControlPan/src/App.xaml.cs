/*
 * Runs the startup check: with a remembered sign-in it counts expiring subscriptions, then starts
 * a session, counts product updates and reports which notices were found. If any notice exists it
 * creates the tray icon and keeps running until the icon asks to close; otherwise, or on any
 * failure, it shuts down at once. Failures are reported as connectivity or handled errors and end
 * the session as a crash. OnExit, reached by every Shutdown, disposes the icon and ends the
 * session with ApplicationExit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Notifier.Helpers;
using Telerik.CommonInstaller.ControlPanel.Notifier.WinFormsComponents;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataAccess.RestClient;

namespace Telerik.CommonInstaller.ControlPanel.Notifier
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Collection code shared by the session start and the updates check.
        /// </summary>
        private const string ControlPanelNotifierInstallerCollectionCode = "ULTIMATE";

        private const string ApplicationName = "ControlPanelNotifier";

        private NotificationIcon notificationIcon;

        /// <summary>
        /// App.xaml sets no StartupUri and no window is opened, so the process keeps running after
        /// this returns and ends only through an explicit Shutdown.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            try
            {
                var availableOptions = new List<string>();

                int subscriptionsCount = 0;
                var loginCredential = AuthenticationService.Instance.LoadLoginData();
                // Subscriptions are fetched only for a remembered sign-in; otherwise the count
                // stays 0 and only updates can bring up the icon.
                bool isAuthenticated = loginCredential != null && loginCredential.IsHashRemembered;
                if (isAuthenticated)
                {
                    subscriptionsCount = this.GetSubscriptionsCount();
                    if (subscriptionsCount != 0)
                    {
                        availableOptions.Add("Subscriptions");
                    }
                }

                // Started after the subscription check and before the updates check; both the
                // crash handlers and OnExit end it.
                SessionService.Instance.StartSession(
                    "CP",
                    ControlPanelNotifierInstallerCollectionCode);

                int updatesCount = this.GetUpdatesCount();
                if (updatesCount != 0)
                {
                    availableOptions.Add("Updates");
                }

                // For example, a remembered sign-in with 2 expiring subscriptions and no updates
                // gives Authenticated true and AvailableOptions "Subscriptions".
                var payload = Helpers.PayloadFactory.GetAuthPayload(isAuthenticated, availableOptions);
                ProductVersionServiceWrapper.Instance.ReportMetrics(Helpers.PayloadFactory.ControlPanelNotifierAuthMetricType, payload);

                // Each nonzero count adds an entry, so an empty list means both counts are zero;
                // skipping the icon then also keeps the balloon text non-empty.
                if (availableOptions.Count > 0)
                {
                    this.TryInitializeNotifyIcon(updatesCount, subscriptionsCount);
                }
                else
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                // A non-null result selects the connectivity report over the generic handled-error
                // report.
                var connectivityException = InnerExceptionSearcher.GetInnerMostExceptionOfType<ConnectivityException>(ex);
                if (connectivityException != null)
                {
                    this.SendConnectivityErrorMetricsAndShutdown(ex, "ConnectivityError");
                }
                else
                {
                    this.SendHandledErrorMetricsAndShutdown(ex, "ControlPanelNotifierError");
                }
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Null when startup shut down without building an icon or when its constructor threw.
            if (this.notificationIcon != null)
            {
                this.notificationIcon.DisposeIcon();
            }

            this.EndSession(SessionEndReasonType.ApplicationExit);

            base.OnExit(e);
        }

        private ConfigurationFileLocator CreateConfigurationFileLocator()
        {
            var restClient = new RestClient(ProductVersionServiceWrapper.Instance.ClientSettings);

            var downloadsService = new DownloadsService(
                restClient,
                new Uri(ProductVersionServiceWrapper.Instance.ClientSettings.DownloadsServicesBaseUrl),
                new Uri(ProductVersionServiceWrapper.Instance.ClientSettings.TrackingServicesBaseUrl),
                ApplicationName);

            var locator = new ConfigurationFileLocator(downloadsService);

            return locator;
        }

        private int GetUpdatesCount()
        {
            var updatesChecker = new UpdatesChecker(ControlPanelNotifierInstallerCollectionCode);

            int updatesCount = updatesChecker.GetUpdatesCount();

            return updatesCount;
        }

        private int GetSubscriptionsCount()
        {
            var subscriptionChecker = new SubscriptionNotificationsChecker(SubscriptionConstants.DefaultOffset);

            var subscriptions = subscriptionChecker.GetSubscriptions();

            return subscriptions.Count;
        }

        /// <summary>
        /// The close handler is attached right after construction; clicks reach it through the
        /// message loop only after OnStartup returns, so none are missed. Any exception while
        /// building the icon is reported and shuts the app down.
        /// </summary>
        private void TryInitializeNotifyIcon(int updatesCount, int subscriptionsCount)
        {
            try
            {
                this.notificationIcon = new NotificationIcon(updatesCount, subscriptionsCount);

                this.notificationIcon.RequestClose += () =>
                {
                    System.Windows.Application.Current.Shutdown();
                };
            }
            catch (Exception ex)
            {
                SendHandledErrorMetricsAndShutdown(ex, "ControlPanelNotifierIconError");
            }
        }

        private void EndSession(SessionEndReasonType sessionEndReasonType)
        {
            SessionService.Instance.EndSession(sessionEndReasonType, false);
        }

        private void SendConnectivityErrorMetricsAndShutdown(Exception e, string metricsType)
        {
            // The URL taken from the exception and its innermost message go out as metrics, while
            // the stack trace is sent separately as an error report.
            var exceptionDomainRetriever = new UrlRetriever();

            var payload = new Dictionary<string, object>()
                {
                    { "URL", exceptionDomainRetriever.GetUrl(e) },
                    { "Exception", MetricsHelper.GetInnerMostExceptionMessage(e) }
                };

            var extendedPayload = DataAccess.Helpers.PayloadFactory.GetStackTracePayload(e);

            ProductVersionServiceWrapper.Instance.ReportMetrics(metricsType, payload);
            ProductVersionServiceWrapper.Instance.ReportError(metricsType, extendedPayload);

            // Ends the session as a crash; the Shutdown that follows runs OnExit, which calls
            // EndSession again.
            EndSession(SessionEndReasonType.Crash);

            System.Windows.Application.Current.Shutdown();
        }

        private void SendHandledErrorMetricsAndShutdown(Exception e, string handledErrorCategory)
        {
            var reporter = new HandledErrorMetricsReporter();
            reporter.Report(e, handledErrorCategory);

            EndSession(SessionEndReasonType.Crash);

            System.Windows.Application.Current.Shutdown();
        }
    }
}
