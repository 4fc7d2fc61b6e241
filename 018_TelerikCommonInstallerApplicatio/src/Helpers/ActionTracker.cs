/*
 * Each TrackActionExecutedAsync call sends an ActionExecuted metric to the runtime service, and
 * its properties depend on whether a product version or a subscription was acted on. The
 * parameterless constructor uses the shared RuntimeServiceClient.Instance; the other accepts any
 * IRuntimeServiceClient.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataAccess;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// Reports to the tracking service that the user ran a product or subscription action.
    /// </summary>
    public class ActionTracker : IActionTracker
    {
        private const string ActionExecutedMetricType = "ActionExecuted";

        private readonly IRuntimeServiceClient runtimeServiceClient;

        public ActionTracker()
            : this(RuntimeServiceClient.Instance)
        {
        }

        public ActionTracker(IRuntimeServiceClient runtimeServiceClient)
        {
            this.runtimeServiceClient = runtimeServiceClient;
        }

        /// <summary>
        /// The method is void, so the result of ReportMetricsAsync is neither awaited nor returned;
        /// the method ends as soon as that call returns.
        /// </summary>
        public void TrackActionExecutedAsync(string action, ProductVersion product)
        {
            // The product's code and version are sent as they are, and LicenseType is sent as its
            // enum name.
            this.runtimeServiceClient.ReportMetricsAsync(ActionExecutedMetricType, new Dictionary<string, object>
            {
                { "Action", action },
                { "Product", product.Code },
                { "Version", product.Version },
                { "LicenseType", product.LicenseType.ToString() }
            });
        }

        public void TrackActionExecutedAsync(string action, Subscription subscription)
        {
            // ExpirationDate is sent as its own value, and ExpirationStatus is sent as its enum
            // name.
            this.runtimeServiceClient.ReportMetricsAsync(ActionExecutedMetricType, new Dictionary<string, object>
            {
                { "Action", action },
                { "Subscription", subscription.Text },
                { "ExpirationDate", subscription.ExpirationDate },
                { "ExpirationStatus", subscription.ExpirationStatus.ToString() }
            });
        }
    }
}
