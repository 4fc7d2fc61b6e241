/*
 * Builds the dictionaries sent with metrics. Each one starts from the shared environment data, and
 * the sign-in payload adds the authentication flag and the found options joined into one string.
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
            // The collection initializer calls Add, so an environment key already named
            // Authenticated or AvailableOptions would throw ArgumentException.
            var payload = new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
            {
                { "Authenticated", authentcated },
                { "AvailableOptions", GetAvailableOptions(availableOptions) }
            };

            return payload;
        }

        public static IDictionary<string, object> GetControlPanelLaunchedPayload()
        {
            return MetricsHelper.GetEnvironmentData();
        }

        private static string GetAvailableOptions(IList<string> availableOptions)
        {
            const string None = "None";
            const string Separator = ",";

            // Null or empty gives "None"; a list of Subscriptions and Updates gives
            // "Subscriptions,Updates".
            return availableOptions == null || availableOptions.Count == 0 
                ? None 
                : string.Join(Separator, availableOptions);
        }
    }
}
