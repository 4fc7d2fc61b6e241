/*
 * Starts the control panel. After initializing the runtime service client, it looks up the newest
 * installed copy by its upgrade code. If that copy is a different executable and starts, this
 * process exits. Otherwise it shows a splash screen and runs the WPF application, closing the
 * splash once the main window is ready or an error is raised.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.IO;

using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataAccess;

namespace Telerik.CommonInstaller.ControlPanel
{
    public class Program
    {
        private const string SplashImageFile = @"Images\splash.png";
        private const string ShouldStartInstalledApp = "ShouldStartInstalledApp";
		private const string ControlPanelExecutable = "ProgressControlPanel.exe";
		private const string ControlPanelUpgradeCode = "72d919ce-a3dd-4df2-9b5b-cf94abd247ee";
		private const string ApplicationName = "ControlPanel";

        [STAThread]
        public static void Main()
        {
			// First, as the web installer does: every service client and error report below needs it.
			RuntimeServiceClient.InitializeService(ApplicationName);

			if (TryLaunchInstalledApplication())
			{
				return;
			}

			RunApp();
		}

        private static void RunApp()
        {
			var splash = new SplashScreen(SplashImageFile);
			// Passing false turns off automatic closing; the App event handlers below close the
			// splash instead.
			splash.Show(false);

			var app = new App();
			// A zero fade closes the splash immediately.
			app.MainWindowReady += (s, a) => splash.Close(TimeSpan.FromSeconds(0));
			app.ErrorOccur += (s, a) => splash.Close(TimeSpan.FromSeconds(0));

			app.InitializeComponent();
			app.Run();
		}

		static bool TryLaunchInstalledApplication()
		{
			string path = GetApplicationFilePath();
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			// Compared case-insensitively against this process's own executable, so an installed
			// copy does not relaunch itself.
			if (string.Equals(path, Process.GetCurrentProcess().Modules[0].FileName, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			try
			{
				Process proc = new Process();
				proc.StartInfo.FileName = path;
				proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(path); // this is executed allways so we should be safe from NRE
				proc.Start();
			}
			catch (Exception)
			{
				// Any failure to start falls back to running this copy.
				return false;
			}

			return true;
		}

		private static string GetApplicationFilePath()
		{
			InstallLocationDetector detector = new InstallLocationDetector();
			var latestInstalledAppPath = detector.GetLatestInstalledInstallLocation(new Guid(ControlPanelUpgradeCode));

			if (string.IsNullOrEmpty(latestInstalledAppPath))
			{
				return string.Empty;
			}

			// An install location such as C:\App yields C:\App\ProgressControlPanel.exe.
			return Path.Combine(latestInstalledAppPath, ControlPanelExecutable);
		}
	}
}
