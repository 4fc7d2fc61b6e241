/*
 * Publishes a process classifier through ServicesStandIn, starts a real sleep process, and checks
 * which application names InterferingProcessesDetector returns for given product codes.
 */
using System;
using System.Diagnostics;
using Telerik.CommonInstaller.InstallerUIBase.InterferingProcesses;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P024
{
    // The applications the installation progress page asks the user to close: the process classifier
    // of the installer configuration (served by the stand-in) lists them per product.
    [Collection(ServicesStandIn.Collection)]
    public class InterferingProcessesDetectorTests
    {
        [Fact]
        public void ARunningProcessListedForAProductBeingInstalledIsFoundByItsApplicationName()
        {
            ServicesStandIn.Write("releases.json", @"[{""ReleaseId"":""a0000000-0000-0000-0000-000000000024"",""ProductCode"":""InstallerConfiguration"",
 ""DownloadType"":""Free"",""ReleaseDate"":""2030-01-01T00:00:00Z"",""Files"":[{""Id"":""24000000-0000-0000-0000-000000000001"",""Name"":""ProcessClassifier.xml""}]}]");
            // Both entries affect PROD, but only sleep is started below, so Sleeper is the only
            // name that can be reported.
            ServicesStandIn.Write("files/ProcessClassifier.xml",
                "<ProcessClassifier><InterferingProcesses>" +
                "<InterferingProcess ProcessName=\"sleep\" ApplicationName=\"Sleeper\"><AffectedProducts><ProductCode>PROD</ProductCode></AffectedProducts></InterferingProcess>" +
                "<InterferingProcess ProcessName=\"no-such-process\" ApplicationName=\"Absent\"><AffectedProducts><ProductCode>PROD</ProductCode></AffectedProducts></InterferingProcess>" +
                "</InterferingProcesses></ProcessClassifier>");
            // A property read must be wrapped in a call to stand as a statement. Both files are
            // written before this read and before the detector is created.
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);

            using (var sleeper = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
            {
                try
                {
                    var detector = new InterferingProcessesDetector();

                    // The lower-case prod still matches PROD, so product codes are compared
                    // without regard to case, and the entry for the absent process is left out.
                    Assert.Equal(new[] { "Sleeper" }, detector.GetRunningInterferingApplications(new[] { "prod" }));
                    // No entry lists OTHER, so nothing is reported.
                    Assert.Empty(detector.GetRunningInterferingApplications(new[] { "OTHER" }));
                }
                finally
                {
                    // Kill ends the 30-second sleep even when an assertion fails, before using
                    // disposes the Process object.
                    sleeper.Kill();
                }
            }
        }
    }
}
