using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Telerik.CommonInstaller.ControlPanel.Notifier.Helpers;
using Telerik.CommonInstaller.ControlPanel.Notifier.WinFormsComponents;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P016
{
    // The tray icon under Mono on an Xvfb display (TrayHost). The main window program is installed in the
    // msi.dll stand-in under its upgrade code, as a small script under the exe name the launcher starts.
    [Collection(ServicesStandIn.Collection)]
    public class NotificationIconTests
    {
        /// <summary>
        /// The upgrade code the program is installed under, which the launcher uses to find the
        /// installed program.
        /// </summary>
        private const string ControlPanelUpgradeCode = "{72D919CE-A3DD-4DF2-9B5B-CF94ABD247EE}";

        [Fact]
        public void IconShowsTheCountsAndItsLaunchItemStartsTheControlPanelAndAsksToClose()
        {
            TrayHost.Ensure();
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);
            using (var msi = new WindowsInstallerStandIn())
            {
                new WindowsInstaller().InstallProduct(msi.WritePackage("{2B7C1D40-5E6F-4A81-9C2D-3E4F5A6B7C8D}", ControlPanelUpgradeCode, "ControlPanel", "1.0.0", "Main"), string.Empty);
                string program = Path.Combine(msi.Folder, "ControlPanel", "ProgressControlPanel.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(program));
                // When the script runs, it creates a file named after itself plus ".started", so
                // the test can see that the launch happened.
                File.WriteAllText(program, "#!/bin/sh\ntouch \"$0.started\"\n");
                // Without the execute bit, the script could not be started as a program.
                Process.Start("chmod", "+x " + program).WaitForExit();

                // 3 updates and 1 subscription give the two balloon lines checked below: "Updates
                // available (3)" and "One subscription about to expire".
                var icon = new NotificationIcon(3, 1);
                var closeRequested = false;
                icon.RequestClose += () => closeRequested = true;
                // notifyIcon is private, so reflection is the only way the test can reach the
                // WinForms icon.
                var notifyIcon = (NotifyIcon)typeof(NotificationIcon).GetField("notifyIcon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(icon);
                try
                {
                    Assert.True(notifyIcon.Visible);
                    Assert.Equal(16, notifyIcon.Icon.Width);
                    Assert.Equal("Updates available (3)" + Environment.NewLine + "One subscription about to expire", notifyIcon.BalloonTipText);
                    // The reminder timer sits in the RemindMeTimer singleton's private timer
                    // field. It must be running once the icon is shown.
                    var reminder = (System.Timers.Timer)typeof(RemindMeTimer).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RemindMeTimer.Instance);
                    Assert.True(reminder.Enabled);

                    notifyIcon.ContextMenuStrip.Items["controlpanel"].PerformClick();

                    Assert.True(closeRequested);
                    // The launch and its metric happen asynchronously, so both are polled for up
                    // to ten seconds.
                    Assert.True(SpinWait.SpinUntil(() => File.Exists(program + ".started"), 10000));
                    Assert.True(SpinWait.SpinUntil(() => ServicesStandIn.Received("metrics").Any(m => m.ToString().Contains(PayloadFactory.ControlPanelLaunchedMetricType)), 10000));
                }
                finally
                {
                    // In finally, so the tray icon is removed even when an assertion fails.
                    icon.DisposeIcon();
                }
            }
        }
    }
}
