/*
 * Reports each installed copy to usage statistics at most once per logger. The payload is
 * environment data plus the copy's id, path, edition and packages, and any failure is swallowed.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using VisualStudioDetection;

namespace Telerik.CommonInstaller.Detection.Helpers
{
	internal class VS2017InfoLogger : IVS2017InfoLogger
	{
		public VS2017InfoLogger()
		{
			// Duplicates are judged by VisualStudioInfoComparer, not by reference.
			this.visualStudioInfoLogs = new HashSet<IVisualStudioInfo>(new VisualStudioInfoComparer());	
		}								 


		public void LogInfo(IVisualStudioInfo info)
		{
			try
			{
				if (!this.visualStudioInfoLogs.Contains(info))
				{
					var data = this.GetPayload(info);

                    RuntimeServiceClient.Instance.ReportMetricsAsync("VS2017Info", data);

					// Recorded only after the report call returns, so a copy whose report throws
					// is tried again next time.
					this.visualStudioInfoLogs.Add(info);

				}
			}
			catch
			{
				// FIRE AND FORGET
			}
		}

		private IDictionary<string, object> GetPayload(IVisualStudioInfo info)
		{
			var data = MetricsHelper.GetEnvironmentData();

			data.Add("InstanceId", info.InstanceId);
			data.Add("InstallationPath", info.InstallationPath);
			data.Add("Sku", info.Sku);
			data.Add("InstalledPackages", info.InstalledPackages);

			return data;
		}

		private readonly HashSet<IVisualStudioInfo> visualStudioInfoLogs;
	}
}
