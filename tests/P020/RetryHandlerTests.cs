/*
 * Drives RetryHandler.Execute with a call that throws a set number of times, counting the calls
 * and recording what the report callback receives.
 */
using System;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P020
{
    public class RetryHandlerTests
    {
        [Fact]
        public void RetriesUntilTheCallSucceedsAndReportsTheRetries()
        {
            int calls = 0;
            int reportedRetries = -1;
            Exception reportedError = null;

            // With 3 retries allowed, calls 1 and 2 throw and call 3 returns, so the callback
            // reports 2 retries and the last error, "failure 2".
            string result = RetryHandler.Execute(() =>
            {
                if (++calls < 3)
                {
                    throw new InvalidOperationException("failure " + calls);
                }
                return "done";
            }, (retries, e) => { reportedRetries = retries; reportedError = e; }, 3);

            Assert.Equal("done", result);
            Assert.Equal(3, calls);
            Assert.Equal(2, reportedRetries);
            Assert.Equal("failure 2", reportedError.Message);
        }

        [Fact]
        public void GivesUpAfterTheRetriesAndThrowsTheLastError()
        {
            int calls = 0;
            bool reported = false;

            // With 2 retries the call runs 3 times and the third error is thrown, while the
            // callback is not invoked at all.
            var error = Assert.Throws<InvalidOperationException>(() =>
                RetryHandler.Execute(() => throw new InvalidOperationException("failure " + ++calls), (retries, e) => reported = true, 2));

            Assert.Equal(3, calls);
            Assert.Equal("failure 3", error.Message);
            Assert.False(reported);
        }
    }
}
