/*
 * Loads the installed copies once into a lazily created shared instance and keeps only those with
 * an edition, a version and a package list. It answers whether a copy of an edition has all
 * required packages, and where the newest copy with them lives. If retrieval fails, the error is
 * reported and the list stays empty, so queries answer false or null.
 */
using System;
using Telerik.CommonInstaller.DataAccess.Helpers;
using System.Collections.Generic;
using System.Linq;
using VisualStudioDetection;

namespace Telerik.CommonInstaller.Detection.Helpers
{
	internal class VisualStudio2017Detector
	{
		#region Singleton

		private static VisualStudio2017Detector instance;

		private VisualStudio2017Detector()
		{
			this.infoLogger = new VS2017InfoLogger();
			this.infosRetriever = new VS2017InfosRetriever();

			// Must follow the two assignments above, since filtering calls the logger.
			this.InitializeVisualStudioWrappers();
		}

		public static VisualStudio2017Detector Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VisualStudio2017Detector();
				}

				return instance;
			}
		}

		#endregion

		#region Public methods

		public virtual bool DetectVisualStudioWithPackages(string edition, IEnumerable<string> packages)
		{
			// Only the first copy of the edition is checked, compared case-insensitively; with no
			// packages requested, any such copy passes.
			var vsInstance = this.visualStudioInstances.FirstOrDefault(x => x.Sku.Equals(edition, StringComparison.InvariantCultureIgnoreCase));

			if (vsInstance == null)
			{
				return false;
			}

			var arePackagesInstalled = this.CheckPackagesAreInstalled(vsInstance, packages);

			return arePackagesInstalled;
		}

		public virtual string GetVisualStudioInstancePath(IEnumerable<string> requiredPackages)
		{
			// Copies are ordered newest first by parsed version number; the result is null when no
			// copy has every package.
			var vsInstance = this.visualStudioInstances
				.OrderByDescending(instance => VisualStudioDetector.ParseInstallationVersion(instance.InstallationVersion))
				.Where(instance => CheckPackagesAreInstalled(instance, requiredPackages))
				.FirstOrDefault();

			return vsInstance?.InstallationPath;
		}

		#endregion

		private bool CheckPackagesAreInstalled(IVisualStudioInfo instance, IEnumerable<string> packages)
		{
			return packages.All(p => instance.InstalledPackages.Any(x => x.Equals(p, StringComparison.InvariantCultureIgnoreCase)));
		}

		private void InitializeVisualStudioWrappers()
		{
			try
			{
				// Where is deferred, so checks and logging run again each time the list is
				// enumerated.
				this.visualStudioInstances = this.infosRetriever.GetVS2017Infos()
					.Where(i => this.IsVisualStudioInfoValid(i));

			}
			catch(Exception ex)
			{
				var reporter = new HandledErrorMetricsReporter();
				reporter.ReportAsync(ex, "VisualStudioDetectionError");

				this.visualStudioInstances = new List<IVisualStudioInfo>();
			}
		}

		private bool IsVisualStudioInfoValid(IVisualStudioInfo info)
		{
			this.infoLogger.LogInfo(info);

			// Logging comes first, so rejected entries are reported too; these checks keep later
			// edition and package lookups from hitting null.
			var isValid = !string.IsNullOrEmpty(info.Sku) && info.InstalledPackages != null && !string.IsNullOrEmpty(info.InstallationVersion);

			return isValid;
		}

		private IEnumerable<IVisualStudioInfo> visualStudioInstances;
		private IVS2017InfoLogger infoLogger;
		private IVS2017InfosRetriever infosRetriever;
	}
}
