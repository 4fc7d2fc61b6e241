using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;
using Telerik.CommonInstaller.Tests.Services;
using WebServicesStandIn;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P026
{
    [Collection(ServicesStandIn.Collection)]
    public class ByteRangeDownloaderTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick an unused port, and the listener is stopped at
        /// once so that a later server can bind it.
        /// </summary>
        private static Uri OnFreePort(string address)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Only the port changes, and the scheme, host and path of the served address stay as
            // they were.
            return new UriBuilder(address) { Port = port }.Uri;
        }

        private static RetryPolicy ThreeRetries()
        {
            // The policy allows three retries 100 ms apart, and the download detection strategy
            // decides which errors count as transient.
            return new RetryPolicy<DownloadTransientErrorDetectionStrategy>(3, TimeSpan.FromMilliseconds(100));
        }

        [Fact]
        public async Task SegmentedDownloadIsRetriedUntilTheServerAnswersAndGivenUpAfterTheRetryCount()
        {
            // With 100000 passed to Start, 250000 bytes split into 100000, 100000 and 50000, which
            // matches the three segment events asserted below.
            var content = new byte[250000];
            // A fixed seed gives the same content on every run.
            new Random(26).NextBytes(content);
            Uri address = OnFreePort(DownloadAndInstallOperationsTests.Serve("Retried.msi", content));
            var events = new BlockingCollection<DownloadEvent>();
            StandInServer server = null;
            Action<DownloadEvent> report = e =>
            {
                events.Add(e);
                // Checking for a null server means only the first retry starts one, and later
                // retry events are just logged.
                if (e is DownloadRetryingEvent && server == null)
                {
                    server = new StandInServer(address.Port, ServicesStandIn.DataFolder);
                    server.Start();
                }
            };

            Task<DownloadContext> download = new ByteRangeDownloader().Start(address, 100000, report, out DownloadContext context, null, ThreeRetries());
            // The 30 second delay bounds the wait without failing the test, and the assertions
            // that follow show whether the download finished.
            await Task.WhenAny(download, Task.Delay(TimeSpan.FromSeconds(30)));

            Assert.IsType<DownloadFinishedEvent>(events.Last());
            Assert.Equal(3, events.OfType<DownloadSegmentFinishedEvent>().Count());
            using (Stream downloaded = context.OpenDownloadedFile())
            using (var copy = new MemoryStream())
            {
                downloaded.CopyTo(copy);
                Assert.Equal(content, copy.ToArray());
            }

            // Cancelled before its segments start, a download stops as cancelled; started again for the same address, it resumes to the end.
            var downloader = new ByteRangeDownloader();
            var cancellation = new CancellationTokenSource();
            // The token is cancelled before Start, so the download ends cancelled before any
            // segment runs.
            cancellation.Cancel();
            var stopped = new BlockingCollection<DownloadEvent>();
            await Task.WhenAny(downloader.Start(address, 100000, stopped.Add, out context, cancellation, ThreeRetries()), Task.Delay(TimeSpan.FromSeconds(30)));
            Assert.IsType<DownloadCanceledEvent>(stopped.Last());
            var resumed = new BlockingCollection<DownloadEvent>();
            // The same downloader with the same address picks the download up again and runs it to
            // the end.
            await Task.WhenAny(downloader.Start(address, 100000, resumed.Add, out context, null, ThreeRetries()), Task.Delay(TimeSpan.FromSeconds(30)));
            server.Dispose();
            Assert.IsType<DownloadFinishedEvent>(resumed.Last());

            var failing = new List<DownloadEvent>();
            Task<DownloadContext> failed = new ByteRangeDownloader().Start(OnFreePort(address.ToString()), 100000, failing.Add, out context, null, ThreeRetries());

            // The retrying events count 1, 2 and 3, one for each retry the policy allows, before
            // the failure event.
            Assert.Equal(new[] { 1, 2, 3 }, failing.OfType<DownloadRetryingEvent>().Select(e => e.RetryingArguments.CurrentRetryCount));
            Assert.IsType<DownloadFailedEvent>(failing.Last());
            // Once the retries are spent, the returned task is faulted.
            Assert.True(failed.IsFaulted);
        }
    }
}
