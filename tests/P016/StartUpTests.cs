/*
 * Repeats the notifier's start-up steps against ServicesStandIn: start the "CP" session and load
 * the remembered sign-in. If the sign-in is remembered, count subscriptions and updates, then send
 * the sign-in metric. When the failure has an inner ConnectivityException, the catch reports a
 * connectivity metric and an error instead. Remember and Persister reach AuthenticationService's
 * private persister by reflection to save or clear the sign-in. StartUp returns the counts and the
 * one new metric for each test to check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;
using NotifierPayloadFactory = Telerik.CommonInstaller.ControlPanel.Notifier.Helpers.PayloadFactory;

namespace Telerik.CommonInstaller.Tests.P016
{
    // The notifier's start-up job (016's App.OnStartup) step by step through the classes it joins, since the WPF App
    // does not run under Mono: session for the "CP" collection, remembered sign-in, subscription and update counts,
    // the sign-in metric; a failure sorted by its innermost ConnectivityException. The stand-in holds the "CP"
    // collection with a product released twice; its first release is installed in the msi.dll stand-in.
    [Collection(ServicesStandIn.Collection)]
    public class StartUpTests
    {
        private const string CollectionCode = "CP";
        private const string UpgradeCode = "{5C0D1E2F-3A4B-4C5D-8E6F-7A8B9C0D1E2F}";
        private const string FirstProductCode = "{5C0D1E2F-0000-4C5D-8E6F-000000000001}";
        private const string MsiChildren = "<Prerequisites/><InputFields/><AdditionalSoftware/><PostInstallActions/>";

        /// <summary>
        /// xUnit runs this for each test, so files a test deletes, such as configurations/CP.json,
        /// are written again before the next one.
        /// </summary>
        public StartUpTests()
        {
            // Touching the client makes sure it is initialized against ServicesStandIn before
            // anything is written or requested.
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);
            ServicesStandIn.Write("configurations/CP.json", "{\"Code\":\"CP\",\"Name\":\"Control Panel\",\"Items\":[{\"ProductCode\":\"SUITE\",\"Name\":\"Suite\",\"Type\":\"Standalone\"}]}");
            ServicesStandIn.Write("releases.json", @"[
 {""ReleaseId"":""b0000000-0000-0000-0000-000000000001"",""ProductCode"":""SUITE"",""DownloadType"":""Free"",""DevelopmentStage"":""GeneralAvailability"",""ReleaseDate"":""2024-01-01T00:00:00Z"",""Version"":{""Title"":""1.0""},
  ""Files"":[{""Id"":""b1000000-0000-0000-0000-000000000001"",""Name"":""suite1.msi"",""UserData"":""<Msi Name='Suite' ProductCode='" + FirstProductCode + @"' UpgradeCode='" + UpgradeCode + @"' VersionString='1.0.0'>" + MsiChildren + @"</Msi>""}]},
 {""ReleaseId"":""b0000000-0000-0000-0000-000000000002"",""ProductCode"":""SUITE"",""DownloadType"":""Free"",""DevelopmentStage"":""GeneralAvailability"",""ReleaseDate"":""2024-06-01T00:00:00Z"",""Version"":{""Title"":""2.0""},
  ""Files"":[{""Id"":""b1000000-0000-0000-0000-000000000002"",""Name"":""suite2.msi"",""UserData"":""<Msi Name='Suite' ProductCode='{5C0D1E2F-0000-4C5D-8E6F-000000000002}' UpgradeCode='" + UpgradeCode + @"' VersionString='2.0.0'>" + MsiChildren + @"</Msi>""}]},
 {""ReleaseId"":""a0000000-0000-0000-0000-000000000004"",""ProductCode"":""InstallerConfiguration"",""DownloadType"":""Free"",""ReleaseDate"":""2024-02-01T00:00:00Z"",
  ""Files"":[{""Id"":""44444444-0000-0000-0000-000000000001"",""Name"":""InstallersInfo.xml""}]}]");
            ServicesStandIn.Write("files/InstallersInfo.xml",
                "<InstallersInfo><Prerequisites/><RetryCount>1</RetryCount><AdditionalSoftwareList/><Packages/><Installers/>" +
                "<InputFields/><PostInstallActions/><Detections/><GlobalFeatures/><InstallerTimeEstimates/></InstallersInfo>");
        }

        [Fact]
        public void ARememberedSignInCountsTheExpiringSubscriptionAndTheUpdateAndSendsThemInTheMetric()
        {
            // Twenty days ahead at noon UTC. The first test expects this to be counted as one
            // subscription.
            string expiring = DateTime.UtcNow.Date.AddDays(20).ToString("yyyy-MM-dd") + "T12:00:00Z";
            ServicesStandIn.Write("users.json", "[{\"Id\":\"u-16\",\"Email\":\"ann@example.test\",\"Password\":\"pw\",\"Subscriptions\":[{\"Text\":\"Suite\",\"ExpirationDate\":\"" + expiring + "\"}]}]");
            Remember("ann@example.test", "pw");

            using (var msi = new WindowsInstallerStandIn())
            {
                new WindowsInstaller().InstallProduct(msi.WritePackage(FirstProductCode, UpgradeCode, "Suite", "1.0.0", "Main"), string.Empty);
                var startUp = StartUp();

                Assert.Equal(1, startUp.Subscriptions);
                Assert.Equal(1, startUp.Updates);
                Assert.Equal(true, (bool)startUp.Metric["Data"]["Authenticated"]);
                // The order comes from the order of the Add calls: subscriptions before updates.
                Assert.Equal("Subscriptions,Updates", (string)startUp.Metric["Data"]["AvailableOptions"]);
            }
        }

        [Fact]
        public void WithoutARememberedSignInNothingIsCountedAndTheMetricIsStillSent()
        {
            // Clears any sign-in an earlier test saved, so LoadLoginData finds nothing remembered.
            Persister("ClearLoginDataNew");

            var startUp = StartUp();

            // Neither counter is set when the user is not authenticated, so both stay at their
            // default of 0.
            Assert.Equal(0, startUp.Subscriptions + startUp.Updates);
            Assert.Equal(false, (bool)startUp.Metric["Data"]["Authenticated"]);
            Assert.Equal("None", (string)startUp.Metric["Data"]["AvailableOptions"]);
        }

        [Fact]
        public void AServiceThatCannotBeReachedIsReportedAsAConnectivityErrorWithItsUrl()
        {
            // Without the collection's configuration, starting the session fails and is reported
            // through the connectivity catch.
            ServicesStandIn.Delete("configurations/CP.json");

            var startUp = StartUp();

            Assert.Equal("ConnectivityError", (string)startUp.Metric["Type"]);
            Assert.Contains("configurations/CP", (string)startUp.Metric["Data"]["URL"]);
            // The error must carry the same SessionId as the metric, so both belong to this
            // start-up.
            Assert.Contains(ServicesStandIn.Received("errors"), e => (string)e["Type"] == "ConnectivityError" && (string)e["SessionId"] == (string)startUp.Metric["SessionId"]);
        }

        // Signs in and keeps the sign-in through AuthenticationService's own persister, as its Login does when asked
        // to remember it; the client then forgets the user, as a new process starts without one.
        private static void Remember(string email, string password)
        {
            // SetCurrentUser returns true when the sign-in succeeds. The token it obtains is what
            // gets saved.
            Assert.True(RuntimeServiceClient.Instance.SetCurrentUser(email, password));
            Persister("SaveLoginDataNew", RuntimeServiceClient.Instance.DownloadsService.GetUserAccessToken());
            // Clearing the token means the start-up must restore it from the saved sign-in.
            RuntimeServiceClient.Instance.DownloadsService.SetUserAccessToken(null);
        }

        private static void Persister(string method, params object[] arguments)
        {
            object persister = typeof(AuthenticationService).GetField("authenticationDataPersister", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AuthenticationService.Instance);
            // GetMethod with only a name finds public methods. ClearLoginDataNew is called with no
            // arguments and SaveLoginDataNew with the token.
            persister.GetType().GetMethod(method).Invoke(persister, arguments);
        }

        // App.OnStartup's steps and its catch, as written there (RuntimeServiceClient is initialized by ServicesStandIn).
        private static StartUpResult StartUp()
        {
            // Counted first so that only metrics sent by this start-up are searched at the end.
            int sent = ServicesStandIn.Received("metrics").Length;
            var result = new StartUpResult();
            try
            {
                SessionService.Instance.StartSession(CollectionCode, CollectionCode);
                var availableOptions = new List<string>();
                var loginDetails = AuthenticationService.Instance.LoadLoginData();
                // Saved login data is not enough on its own: its hash must also be remembered.
                var isAuthenticated = loginDetails != null && loginDetails.IsHashRemembered;
                if (isAuthenticated)
                {
                    // The token is restored before counting, because both checkers call the
                    // services as the signed-in user.
                    RuntimeServiceClient.Instance.DownloadsService.SetUserAccessToken(AuthenticationService.Instance.CurrentAccessToken);
                    result.Subscriptions = new SubscriptionNotificationsChecker(SubscriptionConstants.DefaultOffset).GetSubscriptions().Count;
                    if (result.Subscriptions != 0)
                    {
                        availableOptions.Add("Subscriptions");
                    }

                    result.Updates = new UpdatesChecker(CollectionCode).GetUpdatesCount();
                    if (result.Updates != 0)
                    {
                        availableOptions.Add("Updates");
                    }
                }

                var payload = NotifierPayloadFactory.GetAuthPayload(isAuthenticated, availableOptions);
                RuntimeServiceClient.Instance.ReportMetrics(NotifierPayloadFactory.ControlPanelNotifierAuthMetricType, payload);
            }
            catch (Exception exception) when (exception.GetInnerMostExceptionOfType<ConnectivityException>() != null)
            {
                var metricsPayload = new Dictionary<string, object> { { "URL", new UrlRetriever().GetUrl(exception) }, { "Exception", MetricsHelper.GetInnerMostExceptionMessage(exception) } };
                RuntimeServiceClient.Instance.ReportMetrics("ConnectivityError", metricsPayload);
                RuntimeServiceClient.Instance.ReportError("ConnectivityError", PayloadFactory.GetStackTracePayload(exception));
            }

            // Single requires exactly one new sign-in or connectivity metric, and throws if there
            // is none or more than one.
            result.Metric = ServicesStandIn.Received("metrics").Skip(sent).Single(m => (string)m["Type"] == NotifierPayloadFactory.ControlPanelNotifierAuthMetricType || (string)m["Type"] == "ConnectivityError");
            return result;
        }

        /// <summary>
        /// Counts stay 0 unless the authenticated branch sets them, and Metric is always set before
        /// StartUp returns.
        /// </summary>
        private class StartUpResult
        {
            public int Subscriptions { get; set; }

            public int Updates { get; set; }

            public JObject Metric { get; set; }
        }
    }
}
