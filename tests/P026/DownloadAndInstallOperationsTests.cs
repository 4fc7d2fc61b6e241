using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.Installation.Helpers;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.Operations;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Operations.Installation.Msi;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.OperationFramework;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P026
{
    // Downloads come from the web services stand-in, which serves its data folder with byte ranges.
    [Collection(ServicesStandIn.Collection)]
    public class DownloadAndInstallOperationsTests
    {
        private const string ProductCode = "{7C6B5A49-3827-4165-A4B3-C2D1E0F9A8B7}";
        private const string UpgradeCode = "{9E8D7C6B-5A49-4382-B1A0-F9E8D7C6B5A4}";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes to its own download
        /// folder.
        /// </summary>
        private readonly string downloadFolder = Path.Combine(Path.GetTempPath(), "downloads-" + Guid.NewGuid().ToString("N"));

        public DownloadAndInstallOperationsTests()
        {
            // As the programs do when they start: the operations report to the service client.
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);
        }

        internal static string Serve(string name, byte[] content)
        {
            string relativePath = "files/" + Guid.NewGuid().ToString("N") + "/" + name;
            // The empty text write comes first so the GUID folder exists. File.WriteAllBytes does
            // not create directories, and it then writes the binary content over that file.
            ServicesStandIn.Write(relativePath, string.Empty);
            File.WriteAllBytes(Path.Combine(ServicesStandIn.DataFolder, relativePath), content);
            return ServicesStandIn.Address + relativePath;
        }

        internal static string Md5(byte[] content)
        {
            using (var md5 = MD5.Create())
            {
                // The hash is hex with the dashes that BitConverter inserts removed, which gives
                // 32 characters for MD5's 16 bytes.
                return BitConverter.ToString(md5.ComputeHash(content)).Replace("-", string.Empty);
            }
        }

        private ByteRangeDownloadOperationStartInfo Download(string address, byte[] content, string md5, Func<string, bool> checkShouldRetry)
        {
            // Every call gets new ids, and the file name is the last path segment of the address.
            var file = new DownloadOptionFile { FileId = Guid.NewGuid(), DownloadOptionId = Guid.NewGuid(), Name = Path.GetFileName(address), Hash = md5 };
            // Both mirror arguments resolve to the same address. The target lies in the test's
            // download folder, and the expected size is the content length.
            return new ByteRangeDownloadOperationStartInfo("Downloading " + file.Name, file.Name, new CDNMirrorInfo(address, () => address),
                Path.Combine(this.downloadFolder, file.Name), content.Length, file, checkShouldRetry);
        }

        private static IOperationSequenceCookie Run(params OperationStartInfoBase[] operations)
        {
            // Queueing alone does not run anything, and the operations start only with
            // StartSequence.
            IOperationSequenceCookie sequence = new OperationManager().QueueSequence(new OperationInfoDependencies(operations));
            sequence.StartSequence();
            return sequence;
        }

        private static void WaitUntilFinished(IOperationSequenceCookie sequence)
        {
            // The poll goes on while any operation is in some other state, for up to 60 seconds.
            // Reaching the deadline ends the wait without failing, which leaves the state
            // assertions to report.
            var finished = new[] { OperationState.Completed, OperationState.Cancelled, OperationState.Failed };
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (sequence.OperationCookies.Any(c => !finished.Contains(c.OperationState)) && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void DownloadOfSegmentsIsCheckedAgainstItsMd5AndADamagedFileIsDownloadedAgainWhenTheUserAsks()
        {
            // The content is 7 MB of seeded random bytes, which is 7340032 bytes.
            var content = new byte[7 * 1024 * 1024];
            new Random(7).NextBytes(content);
            string address = Serve("Suite.msi", content);
            var download = this.Download(address, content, Md5(content), message => false);

            IOperationSequenceCookie sequence = Run(download);
            WaitUntilFinished(sequence);

            Assert.Equal(OperationState.Completed, sequence.OperationCookies.Single().OperationState);
            Assert.Equal(content, File.ReadAllBytes(download.TargetFileName));

            var questions = new List<string>();
            // The expected MD5 is that of a single zero byte, so the check fails for this content,
            // and the callback agrees to retry only on its first question.
            var damaged = this.Download(Serve("Damaged.msi", content), content, Md5(new byte[1]), message => { questions.Add(message); return questions.Count == 1; });

            sequence = Run(damaged);
            WaitUntilFinished(sequence);

            // Two questions are asked: the first mismatch is retried on request, and the refusal
            // of the second leaves the operation failed.
            Assert.Equal(2, questions.Count);
            IOperationStateCookie cookie = sequence.OperationCookies.Single();
            Assert.Equal(OperationState.Failed, cookie.OperationState);
            Assert.IsType<DownloadOperationException>(cookie.ErrorDetails.Exception);
            // The failure's message is the same text the callback was shown the first time.
            Assert.Equal(questions[0], cookie.ErrorDetails.Exception.Message);
        }

        [Fact]
        public void DownloadedPackageIsInstalledInTheSameSequenceWithProgress()
        {
            using (var standIn = new WindowsInstallerStandIn())
            {
                byte[] package = File.ReadAllBytes(standIn.WritePackage(ProductCode, UpgradeCode, "DataGrid", "4.2.0", "Core"));
                var download = this.Download(Serve("DataGrid.msi", package), package, Md5(package), message => false);
                // The install reads the download's target path and answers OK to every installer
                // message.
                var install = new MsiInstallationOperationStartInfo("Installing DataGrid", "DataGrid", download.TargetFileName, string.Empty, (message, type, buttons) => InstallerMessageResult.OK);
                IOperationSequenceCookie sequence = new OperationManager().QueueSequence(new OperationInfoDependencies(new OperationStartInfoBase[] { download, install }));
                var progress = new ConcurrentQueue<OperationProgress>();
                // The handlers are attached before StartSequence so that no progress update is
                // missed.
                foreach (IOperationStateCookie cookie in sequence.OperationCookies)
                {
                    // Each event stores the sending cookie's current progress object. A concurrent
                    // queue is used because the handlers may run on threads other than the test's.
                    cookie.OperationProgressChanged += (sender, e) => progress.Enqueue(((IOperationStateCookie)sender).OperationProgress);
                }

                sequence.StartSequence();
                WaitUntilFinished(sequence);

                Assert.All(sequence.OperationCookies, c => Assert.Equal(OperationState.Completed, c.OperationState));
                Assert.True(new WindowsInstaller().GetProduct(ProductCode).IsInstalled);
                // The download's progress reaches 100 percent.
                Assert.Contains(progress, p => p is DownloadOperationProgress && ((DownloadOperationProgress)p).ProgressPercentage == 100);
                // The last determinate progress that is not download progress, which is the
                // install's, ends at 100.
                Assert.Equal(100, progress.OfType<DeterminateOperationProgress>().Last(p => !(p is DownloadOperationProgress)).ProgressPercentage);
            }
        }

        [Fact]
        public void CancelledSequenceStopsTheInstallation()
        {
            using (var standIn = new WindowsInstallerStandIn())
            {
                byte[] package = File.ReadAllBytes(standIn.WritePackage(ProductCode, UpgradeCode, "Scheduler", "1.0.0", "Core"));
                var download = this.Download(Serve("Scheduler.msi", package), package, Md5(package), message => false);
                var install = new MsiInstallationOperationStartInfo("Installing Scheduler", "Scheduler", download.TargetFileName, string.Empty, (message, type, buttons) => InstallerMessageResult.OK);
                IOperationSequenceCookie sequence = new OperationManager().QueueSequence(new OperationInfoDependencies(new OperationStartInfoBase[] { download, install }));
                // Cancelling on the install's first progress event stops the sequence after the
                // download has completed but while the install is under way.
                sequence.OperationCookies[1].OperationProgressChanged += (sender, e) => sequence.CancelSequence();

                sequence.StartSequence();
                WaitUntilFinished(sequence);

                Assert.Equal(OperationState.Completed, sequence.OperationCookies[0].OperationState);
                Assert.Equal(OperationState.Cancelled, sequence.OperationCookies[1].OperationState);
                Assert.False(new WindowsInstaller().GetProduct(ProductCode).IsInstalled);
            }
        }
    }
}
