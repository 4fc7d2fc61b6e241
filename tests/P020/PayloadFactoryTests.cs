/*
 * GetHandledErrorPayload is given an InvalidOperationException wrapping a WebException. The
 * payload describes the inner WebException by its message, short type name and status, alongside
 * the category passed in and non-null environment entries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P020
{
    public class PayloadFactoryTests
    {
        [Fact]
        public void AHandledErrorPayloadCarriesItsCategoryTheInnermostErrorAndTheEnvironment()
        {
            // The outer message "outer" must not reach the payload; only the wrapped error's
            // fields do.
            var error = new InvalidOperationException("outer", new WebException("no route", WebExceptionStatus.ConnectFailure));

            IDictionary<string, object> payload = PayloadFactory.GetHandledErrorPayload(error, "WebLoginError");

            Assert.Equal("WebLoginError", payload["ErrorCategory"]);
            var exception = Assert.IsAssignableFrom<IDictionary<string, object>>(payload["Exception"]);
            Assert.Equal("no route", exception["Message"]);
            Assert.Equal("WebException", exception["Type"]);
            Assert.Equal(WebExceptionStatus.ConnectFailure, exception["Status"]);
            Assert.All(new[] { "OS", "OSBuild", "CLR", "MachineId" }, key => Assert.NotNull(payload[key]));
        }
    }
}
