/*
 * Starts the control panel executable whose path is stored in the machine registry, then reports a
 * launch metric. A failed start is reported as a refused elevation or as a handled error, and
 * nothing is rethrown, so callers go on to close afterwards.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.Helpers
{
    internal class ControlPanelLauncher
    {
        /// <summary>
        /// Compared with the caught exception's NativeErrorCode to tell a refused elevation apart from
        /// other start failures.
        /// </summary>
        private const int ERROR_CANCELLED = 1223;
        private const string InstalledAppRegistry = @"HKEY_LOCAL_MACHINE\Software\Telerik\ControlPanel";
        private const string InstalledAppRegistryValue = "ExecutablePath";

        public static void Launch()
        {
            // Registry.GetValue yields null for a missing key and the empty-string default for a
            // missing value; both end the launch below.
            var executablePath = Registry.GetValue(InstalledAppRegistry, InstalledAppRegistryValue, string.Empty) as string;

            // A stored path equal to this process's own main module is not started, so the
            // notifier does not launch another copy of itself.
            if (string.IsNullOrEmpty(executablePath) ||
                executablePath.Equals(System.Diagnostics.Process.GetCurrentProcess().Modules[0].FileName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            try
            {
                using (var psi = new System.Diagnostics.Process())
                {
                    psi.StartInfo.FileName = executablePath;
                    psi.Start();
                }

                var payload = PayloadFactory.GetControlPanelLaunchedPayload();
                ProductVersionServiceWrapper.Instance.ReportMetricsAsync(PayloadFactory.ControlPanelLaunchedMetricType, payload);
            }
            catch (Exception e)
            {
                if (IsElevationRefusedException(e))
                {
                    var payload = PayloadFactory.GetControlPanelLaunchedPayload();
                    ProductVersionServiceWrapper.Instance.ReportMetricsAsync(PayloadFactory.ElevationRefusedType, payload);
                }
                else
                {
                    var reporter = new HandledErrorMetricsReporter();
                    reporter.Report(e, "StartControlPanelFromNotifierError");
                }
            }
        }

        /// <summary>
        /// Looks only at the caught exception itself, not its inner exceptions.
        /// </summary>
        private static bool IsElevationRefusedException(Exception e)
        {
            var innermost = e as Win32Exception;
            return innermost != null && innermost.NativeErrorCode == ERROR_CANCELLED;
        }
    }
}
