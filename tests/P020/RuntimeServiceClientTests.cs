/*
 * xUnit creates a new instance for each test, so the constructor rewrites the users, the releases
 * and the served files before every fact. The tests then drive sign-up, sign-in, token checks,
 * release queries, file locations, licences, metrics and error retries through the client. They
 * check the results against what ServicesStandIn received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.REST.Client.Models;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P020
{
    // The service jobs through RuntimeServiceClient, pointed at the stand-in by COMMONINSTALLER_SERVICES_ADDRESS.
    [Collection(ServicesStandIn.Collection)]
    public class RuntimeServiceClientTests
    {
        /// <summary>
        /// These file ids are written into releases.json below, so the tests can ask for these
        /// exact files and compare what comes back.
        /// </summary>
        private static readonly Guid FreeFile = new Guid("11111111-0000-0000-0000-000000000001");
        private static readonly Guid TrialFile = new Guid("22222222-0000-0000-0000-000000000001");
        private static readonly Guid TrialDocs = new Guid("22222222-0000-0000-0000-000000000002");
        /// <summary>
        /// The three product codes the download queries ask about; InstallerConfiguration is left
        /// out.
        /// </summary>
        private static readonly string[] Products = { "FREEPROD", "TRIALPROD", "PURCHPROD" };

        private readonly RuntimeServiceClient client;

        public RuntimeServiceClientTests()
        {
            // A single account that owns only PURCHPROD, used by the tests that sign in.
            ServicesStandIn.Write("users.json", "[{\"Email\":\"ann@example.test\",\"Password\":\"pw\",\"Country\":14,\"Products\":[\"PURCHPROD\"]}]");
            // TRIALPROD's two files are tagged msi and docs for the tag filter, and the
            // InstallerConfiguration release serves the InstallersInfo.xml written below.
            ServicesStandIn.Write("releases.json", @"[
 {""ReleaseId"":""a0000000-0000-0000-0000-000000000001"",""ProductCode"":""FREEPROD"",""DownloadType"":""Free"",""ReleaseDate"":""2024-01-01T00:00:00Z"",
  ""Files"":[{""Id"":""" + FreeFile + @""",""Name"":""free.msi""}]},
 {""ReleaseId"":""a0000000-0000-0000-0000-000000000002"",""ProductCode"":""TRIALPROD"",""DownloadType"":3,""ReleaseDate"":""2024-01-01T00:00:00Z"",
  ""Files"":[{""Id"":""" + TrialFile + @""",""Name"":""trial.msi"",""Tags"":[""msi""]},{""Id"":""" + TrialDocs + @""",""Name"":""trial-docs.zip"",""Tags"":[""docs""]}]},
 {""ReleaseId"":""a0000000-0000-0000-0000-000000000003"",""ProductCode"":""PURCHPROD"",""DownloadType"":""Purchase"",""ReleaseDate"":""2024-01-01T00:00:00Z"",
  ""Files"":[{""Id"":""33333333-0000-0000-0000-000000000001"",""Name"":""purchased.msi""}]},
 {""ReleaseId"":""a0000000-0000-0000-0000-000000000004"",""ProductCode"":""InstallerConfiguration"",""DownloadType"":""Free"",""ReleaseDate"":""2024-02-01T00:00:00Z"",
  ""Files"":[{""Id"":""44444444-0000-0000-0000-000000000001"",""Name"":""InstallersInfo.xml""}]}]");
            // This is the body the file-location test expects to download.
            ServicesStandIn.Write("files/trial.msi", "the trial installer");
            // Only RetryCount has a value; every other section is present and empty.
            ServicesStandIn.Write("files/InstallersInfo.xml",
                "<InstallersInfo><Prerequisites/><RetryCount>1</RetryCount><AdditionalSoftwareList/><Packages/><Installers/>" +
                "<InputFields/><PostInstallActions/><Detections/><GlobalFeatures/><InstallerTimeEstimates/></InstallersInfo>");
            this.client = ServicesStandIn.RuntimeServiceClient;
            // Loaded once: its retry count (1) keeps the failing calls below short.
            GC.KeepAlive(ConfigurationInfoService.Instance.InstallersInfo);
        }

        [Fact]
        public void TheInstallersInfoComesFromTheConfigurationRelease()
        {
            Assert.Equal(1, ConfigurationInfoService.Instance.InstallersInfo.RetryCount);
        }

        [Fact]
        public void SignUpCreatesTheAccountAndSignsItInAndATakenEmailIsAConflict()
        {
            // A fresh address, so the first sign-up cannot already be taken.
            string email = Guid.NewGuid().ToString("N") + "@example.test";
            var user = new UserInfo { Email = email, Password = "pw", FirstName = "New", Country = 13 };

            // The sign-up also signs in, since the client's token carries the new email, and
            // signing up the same user again is a conflict.
            Assert.Equal(SignupStatus.Success, this.client.SignUp(user));
            Assert.Equal(email, this.client.DownloadsService.GetUserAccessToken().UserInfo.Email);
            Assert.Equal(SignupStatus.Conflict, this.client.SignUp(user));
        }

        [Fact]
        public void ASignedInUsersRefreshTokenIsValidAndAForeignOneIsNot()
        {
            // A wrong password returns false rather than throwing.
            Assert.False(this.client.SetCurrentUser("ann@example.test", "wrong"));
            Assert.True(this.client.SetCurrentUser("ann@example.test", "pw"));
            AccessToken token = this.client.DownloadsService.GetUserAccessToken();

            // A refresh token from this sign-in checks as valid, while one the service never
            // issued does not.
            Assert.True(this.client.CheckIsRefreshTokenValid(token.RefreshToken));
            Assert.False(this.client.CheckIsRefreshTokenValid("a-token-it-never-issued"));
        }

        [Fact]
        public void TheProductsOfAnInstallerCollection()
        {
            // Written here rather than in the constructor, since only this test reads the
            // collection.
            ServicesStandIn.Write("configurations/COLLECTION.json", "{\"Code\":\"COLLECTION\",\"Name\":\"All\",\"Items\":[{\"ProductCode\":\"TRIALPROD\",\"Name\":\"Trial product\"}]}");

            DownloadsInstallerInfo collection = this.client.GetInstallerCollection("COLLECTION");

            Assert.Equal("Trial product", collection.Items.Single().Name);
        }

        [Fact]
        public void PublicReleasesForAnyonePurchasedOnesForTheirOwner()
        {
            this.client.SetCurrentUser("ann@example.test", "pw");

            // PURCHPROD stays out of the public list even for its owner, and the two public
            // products come in the order releases.json lists them.
            Assert.Equal(new[] { "FREEPROD", "TRIALPROD" }, this.client.GetPublicDownloads(Products).Select(r => r.ProductCode));
            // The docs tag picks the trial's docs file over its msi.
            Assert.Equal(TrialDocs, this.client.GetPublicDownloads(new[] { "TRIALPROD" }, new[] { "docs" }).Single().Files.Single().Id);
            Assert.Equal("PURCHPROD", this.client.GetPurchasedDownloads(Products).Single().ProductCode);
        }

        [Fact]
        public void AFileLocationLeadsToTheFile()
        {
            // The location is a URL that a plain WebClient can download from.
            string location = this.client.GetFileLocation(new DownloadOptionFile { FileId = TrialFile, Name = "trial.msi" });

            Assert.Equal("the trial installer", new WebClient().DownloadString(location));
        }

        [Fact]
        public void ALicenceAskedForIsSentWithTheUserAndItsRefusalReported()
        {
            this.client.SetCurrentUser("ann@example.test", "pw");

            // The request is sent even though the answer is null. The refusal shows as a
            // CreateLicenseFailed metric whose Id is the file id in the "n" format: 32 hex digits
            // without hyphens.
            JObject licence = this.client.CreateLicense(new DownloadOptionFile { FileId = TrialFile, Name = "trial.msi" });

            Assert.Null(licence);
            Assert.Contains(ServicesStandIn.Received("licenses"), l => (string)l["User"] == "ann@example.test" && (Guid)l["File"]["FileId"] == TrialFile);
            Assert.Contains(ServicesStandIn.Received("metrics"), m => (string)m["Type"] == "CreateLicenseFailed" && (string)m["Data"]["Id"] == TrialFile.ToString("n"));
        }

        [Fact]
        public void MetricsAndErrorReportsArriveAtTheTrackingService()
        {
            // A unique mark tells this run's records apart from any others the service holds.
            string mark = Guid.NewGuid().ToString();

            this.client.ReportMetrics("TestMetric", new Dictionary<string, object> { { "Mark", mark } });
            this.client.ReportError("TestError", new Dictionary<string, object> { { "Mark", mark } });

            Assert.Contains(ServicesStandIn.Received("metrics"), m => (string)m["Type"] == "TestMetric" && (string)m["Data"]["Mark"] == mark);
            Assert.Contains(ServicesStandIn.Received("errors"), m => (string)m["Type"] == "TestError" && (string)m["Data"]["Mark"] == mark);
        }

        [Fact]
        public void TheUsersCountryComesFromTheProfile()
        {
            this.client.SetCurrentUser("ann@example.test", "pw");

            // The country name comes from the profile of the account written in the constructor.
            Assert.Equal("Germany", new UserInfoService().GetUserCountry(this.client.DownloadsService.GetUserAccessToken()));
        }

        [Fact]
        public void AFailingCallIsReportedThenRetriedWhenTheHandlerAsksAndThrownWhenNot()
        {
            // LATE must be missing, so that the first request fails.
            ServicesStandIn.Delete("configurations/LATE.json");
            var reported = new List<Exception>();
            // The handler writes LATE on each failure but asks for a retry only on the first one.
            // So the LATE call succeeds on its retry, while the NEVER call is reported and then
            // thrown.
            EventHandler<DataAccess.ErrorEventArgs> handler = (sender, e) =>
            {
                reported.Add(e.Exception);
                ServicesStandIn.Write("configurations/LATE.json", "{\"Code\":\"LATE\",\"Items\":[]}");
                e.ShouldRetry = reported.Count == 1;
            };
            this.client.WebExceptionOccurred += handler;
            try
            {
                // The first failure reaches the handler as a ConnectivityException before the
                // retry succeeds.
                Assert.Equal("LATE", this.client.GetInstallerCollection("LATE").Code);
                Assert.IsType<ConnectivityException>(Assert.Single(reported));

                // NEVER is never written, so its failure is the second report, and with no retry
                // requested the exception escapes.
                Assert.Throws<ConnectivityException>(() => this.client.GetInstallerCollection("NEVER"));
                Assert.Equal(2, reported.Count);
            }
            finally
            {
                // Removed even when an assertion fails, so that no later call on this client runs
                // the handler.
                this.client.WebExceptionOccurred -= handler;
            }
        }
    }
}
