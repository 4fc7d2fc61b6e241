using System.Linq;
using System.ServiceModel;
using Telerik.CommonInstaller.ErrorNotificationService;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.WebSite.DataContracts;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P004
{
    // The clients send to the address their embedded config names; the process's default web proxy
    // (ServicesStandIn) takes the call to the stand-in's AddNewErrorNotification.
    [Collection(ServicesStandIn.Collection)]
    public class ErrorNotificationClientTests
    {
        public ErrorNotificationClientTests()
        {
            ServicesStandIn.Write("users.json", "[{\"Email\":\"eve@example.test\",\"Password\":\"secret\"}]");
        }

        [Fact]
        public void AnAnonymousErrorReportArrivesWithTheEmailInItsTitle()
        {
            new ErrorNotificationClient().LogErrorNotification("Install failed", "the log", "P004-ERR", "  eve@example.test ");

            // The log is only ever appended to, so earlier runs and the other test may have left
            // records in it; Last with this product code picks the record from this run.
            var report = ServicesStandIn.Received("error-notifications").Last(n => (string)n["ProductCode"] == "P004-ERR");
            Assert.Equal("Install failed (eve@example.test)", (string)report["Title"]);
            Assert.Equal("the log", (string)report["Description"]);
            Assert.Equal("", (string)report["User"]);
        }

        [Fact]
        public void FeedbackArrivesUnderTheUsersCredentialAndAWrongOneReachesTheCaller()
        {
            new FeedbackClient().LogFeedback("Feedback", "works well", "P004-FB", new UserCredential { Name = "eve@example.test", Password = "secret" });

            var feedback = ServicesStandIn.Received("error-notifications").Last(n => (string)n["ProductCode"] == "P004-FB");
            Assert.Equal("eve@example.test", (string)feedback["User"]);
            Assert.Equal("works well", (string)feedback["Description"]);

            var fault = Assert.Throws<FaultException<string>>(() =>
                new ErrorNotificationClient().LogErrorNotification("Install failed", "the log", "P004-ERR", new UserCredential { Name = "eve@example.test", Password = "wrong" }));
            Assert.StartsWith("Invalid login credentials", fault.Message);
        }
    }
}
