/*
 * Builds the metric payloads for the notifier's sign-in and launch metrics from MetricsHelper's
 * environment data. The sign-in payload adds whether a remembered sign-in was found and which
 * notices are available.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.DataAccess.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.Helpers
{
    public class PayloadFactory
	{
        public const string ControlPanelNotifierAuthMetricType = "ControlPanelNotifierAuth";
        public const string ControlPanelLaunchedMetricType = "ControlPanelLaunched";
        public const string ElevationRefusedType = "ElevationRefused";

        public static IDictionary<string, object> GetAuthPayload(bool authentcated, IList<string> availableOptions)
        {
            var environment = MetricsHelper.GetEnvironmentData();

            // The copy keeps the added keys out of the dictionary MetricsHelper returned; Add
            // throws if the environment already holds either key.
            var payload = new Dictionary<string, object>(environment);
            payload.Add("Authenticated", authentcated);
            payload.Add("AvailableOptions", GetAvailableOptions(availableOptions));

            return payload;
        }

        public static IDictionary<string, object> GetControlPanelLaunchedPayload()
        {
            return MetricsHelper.GetEnvironmentData();
        }

        private static string GetAvailableOptions(IList<string> availableOptions)
        {
            // For example ["Subscriptions", "Updates"] gives "Subscriptions,Updates"; null or
            // empty gives "None".
            if (availableOptions == null || availableOptions.Count == 0)
            {
                return "None";
            }

            return string.Join(",", availableOptions);
        }
    }
}
