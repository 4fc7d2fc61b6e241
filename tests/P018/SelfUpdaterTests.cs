using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Telerik.CommonInstaller.Application.ControlPanel;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Tests.P015;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;
using Release = Telerik.CommonInstaller.Tests.P018.Catalogue.Release;

namespace Telerik.CommonInstaller.Tests.P018
{
    // The control panel's self-update: a newer release of "CP" found at the stand-in, downloaded, and handed to msiexec
    // (stubs/msiexec on PATH, which records what it was asked); a download cancelled on its first progress starts
    // nothing; one that fails is reported. The program fetches its own release once a run; this test run is one process, so the test forgets it
    // before and after.
    [Collection(ServicesStandIn.Collection)]
    public class SelfUpdaterTests
    {
        private static void ForgetTheControlPanelRelease()
        {
            typeof(UtilityProductService).GetField("isControlPanelProductRetrieved", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        [Fact]
        public void ANewerReleaseIsDownloadedAndHandedToWindowsInstallerAndACancelledDownloadStartsNothing()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stand-ins", "msiexec") + Path.PathSeparator + path);
            ForgetTheControlPanelRelease();
            try
            {
                using (var windowsInstaller = new WindowsInstallerStandIn())
                {
                    var controlPanel = new Release("CP", "9999.0.0", "Free", DateTime.Today).Large();
                    Catalogue.Write(new string[0], controlPanel);
                    string msiexecLog = Path.Combine(windowsInstaller.Folder, "msiexec.log");
                    var cancelled = new SelfUpdater();
                    var progress = new ConcurrentQueue<int>();
                    var started = new ManualResetEventSlim();
                    cancelled.DownloadProgressChanged += (s, e) => { progress.Enqueue(e.DownloadProgress); cancelled.CancelDownload(); };
                    cancelled.UpdateStarted += (s, e) => started.Set();

                    Assert.True(cancelled.CheckForUpdate());
                    cancelled.StartUpdateAsync();

                    Assert.False(started.Wait(TimeSpan.FromSeconds(3)));
                    Assert.True(progress.Max() < 100);
                    Assert.False(File.Exists(msiexecLog));

                    var updater = new SelfUpdater();
                    updater.UpdateStarted += (s, e) => started.Set();
                    updater.StartUpdateAsync();

                    Assert.True(started.Wait(TimeSpan.FromSeconds(60)));
                    Assert.True(Catalogue.Eventually(() => File.Exists(msiexecLog)));
                    string[] arguments = File.ReadAllLines(msiexecLog).Single().Split(' ');
                    Assert.Equal("/i", arguments[0]);
                    Assert.Equal(controlPanel.Package, File.ReadAllText(arguments[1]));
                    Assert.Equal(new[] { "PROCESSTOWAIT=Contoso.CommonInstaller.ControlPanel", "STARTAFTERINSTALL=1" }, arguments.Skip(4));

                    // A download that fails (the release's file is gone) is reported, and the program goes on.
                    File.Delete(controlPanel.PackagePath);
                    new SelfUpdater().StartUpdateAsync();
                    Assert.NotNull(ControlPanelServices.Arrived("metrics", m => (string)m["Type"] == "ControlPanelUpdateError" && m["Data"].ToString().Contains("404")));
                }
            }
            finally
            {
                ForgetTheControlPanelRelease();
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
