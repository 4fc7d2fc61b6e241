/*
 * Builds PrivacyAgreementConsentCollector on the shared RuntimeServiceClient. It checks that, for
 * the user whose profile is written here, consent is recorded without the dialog ever being shown.
 */
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.REST.Client.Models;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P024
{
    // The consent collector the programs hand to the downloads service, with the user's country from
    // the profile service at the stand-in (a user in the EU: tests/P015/ConsentTests, through the main
    // window's collector on this one).
    [Collection(ServicesStandIn.Collection)]
    public class PrivacyAgreementConsentCollectorTests
    {
        private readonly RuntimeServiceClient client;

        public PrivacyAgreementConsentCollectorTests()
        {
            // This is the only user. Country is the value the collector reads through the profile
            // service, and the password must match the one SignIn passes.
            ServicesStandIn.Write("users.json",
                "[{\"Email\":\"joe@example.test\",\"Password\":\"pw\",\"Country\":12}]");
            this.client = ServicesStandIn.RuntimeServiceClient;
        }

        [Fact]
        public void AUserOutsideTheEuIsNotAskedAndConsents()
        {
            // The dialog would decline if shown, so consent can only come from the collector
            // deciding that no question is needed.
            var dialog = new AnsweringDialog(false);
            var collector = this.CreateCollector(dialog);

            collector.CollectConsent(this.SignIn("joe@example.test"));

            Assert.Equal(0, dialog.Shown);
            Assert.True(collector.ConsentProvided);
        }

        private PrivacyAgreementConsentCollector CreateCollector(IPrivacyAgreementDialogService dialog)
        {
            // The metrics reporter and the collector share one client, the same client the user
            // signs in on.
            return new PrivacyAgreementConsentCollector(dialog, new UserInfoService(), this.client, new HandledErrorMetricsReporter(this.client));
        }

        private AccessToken SignIn(string email)
        {
            // The access token is fetched after switching the client's current user, so it belongs
            // to that user.
            this.client.SetCurrentUser(email, "pw");
            return this.client.DownloadsService.GetUserAccessToken();
        }

        internal sealed class AnsweringDialog : IPrivacyAgreementDialogService, IView
        {
            private readonly bool accept;

            public AnsweringDialog(bool accept)
            {
                this.accept = accept;
            }

            public int Shown { get; private set; }

            /// <summary>
            /// Counts each showing, gives the view model this object as its view, then runs the
            /// accept or decline command as configured; Close does nothing.
            /// </summary>
            public void ShowPrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel)
            {
                this.Shown++;
                viewModel.View = this;
                (this.accept ? viewModel.AcceptPrivacyAgreementCommand : viewModel.DeclinePrivacyAgreementCommand).Execute(null);
            }

            public void Close()
            {
            }
        }
    }
}
