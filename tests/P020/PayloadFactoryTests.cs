using System;
using System.Collections.Generic;
using System.IO;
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
            // MetricsHelper reads the registry: Mono's registry goes to a temporary folder.
            string home = Environment.GetEnvironmentVariable("HOME");
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("HOME", folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", folder);
            try
            {
                var error = new InvalidOperationException("outer", new WebException("no route", WebExceptionStatus.ConnectFailure));

                IDictionary<string, object> payload = PayloadFactory.GetHandledErrorPayload(error, "WebLoginError");

                Assert.Equal("WebLoginError", payload["ErrorCategory"]);
                var exception = Assert.IsAssignableFrom<IDictionary<string, object>>(payload["Exception"]);
                Assert.Equal("no route", exception["Message"]);
                Assert.Equal("WebException", exception["Type"]);
                Assert.Equal(WebExceptionStatus.ConnectFailure, exception["Status"]);
                Assert.All(new[] { "OS", "OSBuild", "CLR", "MachineId" }, key => Assert.NotNull(payload[key]));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }
    }
}
