/*
 * Sends each distinct Visual Studio instance, as judged by VisualStudioInfoComparer, once per
 * logger as a "VSInfo" metrics event. The event carries environment data plus the instance's ID,
 * path, version, SKU and packages.
 */
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using VisualStudioDetection;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    internal class VSInfoLogger : IVSInfoLogger
    {
        private readonly HashSet<IVisualStudioInfo> visualStudioInfoLogs;

        public VSInfoLogger()
        {
            this.visualStudioInfoLogs = new HashSet<IVisualStudioInfo>(new VisualStudioInfoComparer());
        }

        public void LogInfo(IVisualStudioInfo info)
        {
            // Every exception is swallowed so that metrics reporting cannot interrupt detection.
            // The instance is recorded only after the report call returns, so a failure before
            // then lets it be retried on the next call.
            try
            {
                if (!this.visualStudioInfoLogs.Contains(info))
                {
                    var payload = GetPayload(info);
                    RuntimeServiceClient.Instance.ReportMetricsAsync("VSInfo", payload);

                    this.visualStudioInfoLogs.Add(info);
                }
            }
            catch { }
        }

        private IDictionary<string, object> GetPayload(IVisualStudioInfo info)
        {
            var payload = MetricsHelper.GetEnvironmentData();
            payload.Add("InstanceId", info.InstanceId);
            payload.Add("InstallationPath", info.InstallationPath);
            payload.Add("InstallationVersion", info.InstallationVersion);
            payload.Add("Sku", info.Sku);
            payload.Add("InstalledPackages", info.InstalledPackages);

            return payload;
        }
    }
}
