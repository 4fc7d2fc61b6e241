/*
 * Starts the newest installed copy of the control panel executable and reports a metric for the
 * outcome. The install folder is looked up by upgrade code and the executable name is appended to
 * it. The launch is skipped when nothing is installed or when that path is this running process. A
 * successful start, a refused elevation and any other failure each go to a different metric or
 * error category.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.Helpers
{
    internal class ControlPanelLauncher
    {
        /// <summary>
        /// Compared with Win32Exception.NativeErrorCode to tell a refused elevation apart from other
        /// start failures.
        /// </summary>
        private const int ERROR_CANCELLED = 1223;
        private const string ControlPanelExecutable = "ProgressControlPanel.exe";
        private const string ControlPanelUpgradeCode = "72d919ce-a3dd-4df2-9b5b-cf94abd247ee";

        public static void Launch()
        {
            var controlPanelFilePath = GetApplicationFilePath();
            // Modules[0] is the main module of the current process, so this check stops the
            // notifier from starting itself; the comparison ignores case, as Windows paths do.
            if (string.IsNullOrEmpty(controlPanelFilePath) || controlPanelFilePath.Equals(Process.GetCurrentProcess().Modules[0].FileName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            try
            {
                using (var process = new Process{ StartInfo = { FileName = controlPanelFilePath } })
                {
                    process.Start();
                }
                var payload = PayloadFactory.GetControlPanelLaunchedPayload();
                // Reached only after Start returns without throwing, so only real launches are
                // counted; the call is not awaited.
                RuntimeServiceClient.Instance.ReportMetricsAsync(PayloadFactory.ControlPanelLaunchedMetricType, payload);
            }
            catch (Exception e)
            {
                // A refused elevation is reported as its own metric and returns before the general
                // error report.
                if (IsElevationRefusedException(e))
                {
                    var payload = PayloadFactory.GetControlPanelLaunchedPayload();
                    RuntimeServiceClient.Instance.ReportMetricsAsync(PayloadFactory.ElevationRefusedType, payload);
                    return;
                }

                new HandledErrorMetricsReporter().Report(e, "StartControlPanelFromNotifierError");
            }
        }

        private static bool IsElevationRefusedException(Exception e)
        {
            var win32Exception = e as Win32Exception;
            return win32Exception != null && win32Exception.NativeErrorCode == ERROR_CANCELLED;
        }

        private static string GetApplicationFilePath()
        {
            var latestInstalledInstallLocation = new InstallLocationDetector().GetLatestInstalledInstallLocation(new Guid(ControlPanelUpgradeCode));
            // No install location gives an empty string, which Launch treats as nothing to start.
            var controlPanelFilePath = string.IsNullOrEmpty(latestInstalledInstallLocation) ? string.Empty : Path.Combine(latestInstalledInstallLocation, ControlPanelExecutable);
            return controlPanelFilePath;
        }
    }
}
