/*
 * Finds which configured interfering applications are currently running for a set of product
 * codes. It collects the processes whose affected-products list contains any given code, compared
 * case-insensitively, and removes duplicates. Each remaining process name is checked through the
 * process detector, and the application names of running ones are returned. The parameterless
 * constructor takes the process list from the shared configuration service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;

namespace Telerik.CommonInstaller.InstallerUIBase.InterferingProcesses
{
	public class InterferingProcessesDetector
	{
		private readonly IEnumerable<InterferingProcess> interferingProcesses;
		private readonly IProcessDetector processDetector;
		private readonly HandledErrorMetricsReporter handledErrorsReporter;

		public InterferingProcessesDetector()
			: this(ConfigurationInfoService.Instance.ProcessClassifier.InterferingProcesses, new ProcessDetector(), new HandledErrorMetricsReporter())
		{
		}

		public InterferingProcessesDetector(IEnumerable<InterferingProcess> interferingProcesses, IProcessDetector processDetector, HandledErrorMetricsReporter handledErrorsReporter)
		{
			this.interferingProcesses = interferingProcesses;
			this.processDetector = processDetector;
			this.handledErrorsReporter = handledErrorsReporter;
		}

		public IEnumerable<string> GetRunningInterferingApplications(IEnumerable<string> productCodes)
		{
			try
			{
				var runningInterferingApplications = new List<string>();
				var existingInterferingProcesses = GetDistinctInterferingProcesses(productCodes);

				foreach (var existingInterferingProcess in existingInterferingProcesses)
				{
					var isRunning = this.processDetector.DetectRunningProcess(existingInterferingProcess.ProcessName);
					if (isRunning)
					{
						runningInterferingApplications.Add(existingInterferingProcess.ApplicationName);
					}
				}

				return runningInterferingApplications;
			}
			catch (Exception ex)
			{
				// Any failure, including one while matching processes, is reported under a fixed
				// error key. The caller then gets an empty list rather than an exception.
				this.handledErrorsReporter.ReportAsync(ex, "RunningInterferringApplicationsRetrievingError");
			}

			return new List<string>();
		}

		private IEnumerable<InterferingProcess> GetDistinctInterferingProcesses(IEnumerable<string> productCodes)
		{
			var existiningInterferingProcesses = new List<InterferingProcess>();

			foreach (var productCode in productCodes)
			{
				var existingInterferingProcess = this.interferingProcesses
					.Where(ip => ip.AffectedProducts.Any(pc => pc.Equals(productCode, StringComparison.InvariantCultureIgnoreCase))).ToList();

				existiningInterferingProcesses.AddRange(existingInterferingProcess);
			}

			// Distinct relies on InterferingProcess equality. For example, one process listed for
			// both codes A and B is added twice above but is checked only once.
			return existiningInterferingProcesses.Distinct();
		}
	}
}
