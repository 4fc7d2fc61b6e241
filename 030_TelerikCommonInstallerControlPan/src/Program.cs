/*
 * Entry point that first tries to hand off to an installed copy of the control panel, found
 * through a registry value, and otherwise starts the WPF app behind a splash screen. Main calls
 * TryLaunchInstalledApplication, and RunApp runs only when that returns false. The handoff needs
 * the config switch to parse as true, a non-empty registry path, an installed file version not
 * lower than this build's, a path that differs from the running executable, and a successful
 * process start.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.ControlPanel.Pages;

namespace Telerik.CommonInstaller.ControlPanel
{
    public class Program
    {
        private const string SplashImageFile = @"Images\splash.png";
        private const string ShouldStartInstalledApp = @"ShouldStartInstalledApp";
        private const string InstalledAppRegistry = @"HKEY_LOCAL_MACHINE\Software\Telerik\ControlPanel";
        private const string InstalledAppRegistryValue = @"ExecutablePath";

        /// <summary>
        /// WPF requires the UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            if (TryLaunchInstalledApplication())
                return;

            RunApp();
        }

        private static void RunApp()
        {
            var splash = new SplashScreen(SplashImageFile);
            // Passing false turns off auto-close, so the splash stays up until one of the handlers
            // below closes it.
            splash.Show(false);

            App app = new App();

            // Closing on either the ready or the error event keeps the splash from staying on
            // screen after a failed start; a zero timespan closes it with no fade.
            app.MainWindowReady += (s, a) => splash.Close(TimeSpan.FromSeconds(0));
            app.ErrorOccur += (s, a) => splash.Close(TimeSpan.FromSeconds(0));

            // The handlers are attached before Run, so they are in place before either event can
            // be raised.
            app.InitializeComponent();
            app.Run();
        }

        private static bool TryLaunchInstalledApplication()
        {
            var shouldStartInstalledApp = ConfigurationManager.AppSettings[ShouldStartInstalledApp];
            bool shouldStartApp;
            // A missing or non-boolean setting makes TryParse fail and leaves false, which turns
            // the handoff off.
            bool.TryParse(shouldStartInstalledApp, out shouldStartApp);

            // A missing key gives null, a missing value gives the empty default, and a non-string
            // value becomes null through the cast; IsNullOrEmpty below catches each case.
            var installedAppPath = Registry.GetValue(InstalledAppRegistry, InstalledAppRegistryValue, string.Empty) as string;

            if (!shouldStartApp)
                return false;

            if (string.IsNullOrEmpty(installedAppPath))
                return false;

            var currentVersion = ApplicationVersionHelper.ApplicationVersion;
            var installedAppVersion = GetInstalledApplicationVersion(installedAppPath);
            // For example, current 2.1 against installed 2.0 returns false, so this newer copy
            // runs; equal versions go on. An unreadable installed version comes back as 0.0 and
            // loses to any higher current version.
            if (currentVersion > installedAppVersion)
                return false;

            // Stops the installed copy from relaunching itself in a loop when it is the process
            // already running.
            if (installedAppPath.Equals(Process.GetCurrentProcess().Modules[0].FileName, StringComparison.OrdinalIgnoreCase))
                return false;

            var installedAppProcess = new Process()
            {
                StartInfo =
                {
                    FileName = installedAppPath,
                    WorkingDirectory = Path.GetDirectoryName(installedAppPath)
                }
            };
            try
            {
                installedAppProcess.Start();
            }
            catch (Exception)
            {
                // If the start fails, this copy runs instead.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any failure, such as a missing file or a FileVersion that is null or not in dotted
        /// numeric form, gives 0.0 instead of throwing.
        /// </summary>
        private static Version GetInstalledApplicationVersion(string applicationFilePath)
        {
            try
            {
                var relatedAppVersionInfo = FileVersionInfo.GetVersionInfo(applicationFilePath);

                return new Version(relatedAppVersionInfo.FileVersion);
            }
            catch (Exception)
            {
                return new Version(0, 0);
            }
        }
    }
}
