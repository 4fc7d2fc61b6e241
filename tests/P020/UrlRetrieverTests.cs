/*
 * UrlRetriever.GetUrl is given a ConnectivityException whose inner ServiceCallException holds the
 * failed call's URL. It must return that URL even though the outer error carries an empty string.
 */
using System.IO;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.Exceptions;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P020
{
    public class UrlRetrieverTests
    {
        [Fact]
        public void FindsTheUrlOfTheRestClientsFailedCallInsideAConnectivityError()
        {
            var error = new ConnectivityException("Failed to connect", string.Empty,
                new ServiceCallException("http://localhost:8123/downloads/v1/releases/public", new IOException("reset")));

            Assert.Equal("http://localhost:8123/downloads/v1/releases/public", new UrlRetriever().GetUrl(error));
        }
    }
}
