using System.Linq;
using System.Threading;
using Telerik.CommonInstaller.ControlPanel.Privacy;
using Telerik.CommonInstaller.ControlPanel.UserSettings;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.Tests.P024;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P015
{
    // The privacy consent the main window collects as the user leaves the sign-in page (MainWindow makes the
    // collector over its settings repository): a user in the EU (the profile's country, at the stand-in) is asked,
    // and the answer is kept under the e-mail, so the next start does not ask again. On Mono the consent is not
    // written to the settings file (README), so the next start is a new collector within the run.
    [Collection(ServicesStandIn.Collection)]
    public class ConsentTests
    {
        [Fact]
        public void AUserInTheEuIsAskedOnceAndTheAnswerIsKeptForTheirEmailAndTracked()
        {
            ServicesStandIn.Write("users.json", "[{\"Email\":\"eva@example.test\",\"Password\":\"pw\",\"Country\":14}]");
            var client = ServicesStandIn.RuntimeServiceClient;
            client.SetCurrentUser("eva@example.test", "pw");
            var token = client.DownloadsService.GetUserAccessToken();
            var dialog = new PrivacyAgreementConsentCollectorTests.AnsweringDialog(true);
            int metricsBefore = ServicesStandIn.Received("metrics").Length;

            var collector = new ControlPanelPrivacyAgreementConsentCollector(dialog, new UserInfoService(), client, new HandledErrorMetricsReporter(client), new ControlPanelSettingsRepository());
            collector.CollectConsent(token, "Eva@example.test");

            Assert.Equal(1, dialog.Shown);
            Assert.True(collector.ConsentProvided);
            Assert.True(SpinWait.SpinUntil(() => ServicesStandIn.Received("metrics").Skip(metricsBefore).Any(m => m.ToString().Contains("PrivacyAgreementConsentCollected")), 5000));

            var nextStart = new ControlPanelPrivacyAgreementConsentCollector(dialog, new UserInfoService(), client, new HandledErrorMetricsReporter(client), new ControlPanelSettingsRepository());
            nextStart.CollectConsent(token, "eva@example.test");

            Assert.Equal(1, dialog.Shown);
            Assert.True(nextStart.ConsentProvided);
        }
    }
}
