using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataModels.Detection;
using VisualStudioDetection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    /// <summary>
    /// Answers whether a Visual Studio edition of a given major version has all required packages,
    /// and where the newest such instance is installed. A lazily created singleton gathers the
    /// instance list once, in its constructor. If retrieval throws, the error is reported and an
    /// empty list is used, so every query returns false or null.
    /// </summary>
    public class VisualStudioDetector
    {
        private static VisualStudioDetector instance;
        /// <summary>
        /// Holds a deferred LINQ query, not a list, so the validity filter and its logging run
        /// again each time a query enumerates it; the logger's de-duplication keeps repeats from
        /// being reported again.
        /// </summary>
        private IEnumerable<IVisualStudioInfo> visualStudioInstances;

        private IVSInfoLogger infoLogger;
        private IVSInfosRetriever infosRetriever;

        private VisualStudioDetector()
        {
            this.infoLogger = new VSInfoLogger();
            this.infosRetriever = new VSInfosRetriever();

            InitializeVisualStudioWrappers();
        }

        public static VisualStudioDetector Instance => instance ?? (instance = new VisualStudioDetector());

        public virtual bool DetectVisualStudioWithPackages(string edition, VSVersion vsVersion, IEnumerable<string> packages)
        {
            var vsMajorVersionString = GetVSMajorVersionString(vsVersion);

            // Takes only the first instance whose SKU equals the edition (ignoring case) and whose
            // version string starts with the major number, such as "16.11.5" for VS2019; only that
            // instance's packages are checked.
            var installedEdition = visualStudioInstances
                .FirstOrDefault(x =>
                    x.Sku.Equals(edition, StringComparison.InvariantCultureIgnoreCase) &&
                    x.InstallationVersion.StartsWith(vsMajorVersionString));

            if (installedEdition == null)
            {
                return false;
            }

            return CheckPackagesAreInstalled(installedEdition, packages);
        }

        public virtual string GetVisualStudioInstancePath(IEnumerable<string> requiredPackages, VSVersion vsVersion)
        {
            var vsMajorVersionString = GetVSMajorVersionString(vsVersion);

            // Instances are sorted by parsed version number in descending order before filtering,
            // so the result is the first instance with every package and the right major version,
            // or null if none matches.
            var matchingInstance = this.visualStudioInstances
                .OrderByDescending(instance => ParseInstallationVersion(instance.InstallationVersion))
                .ThenByDescending(instance => instance.InstallationVersion)
                .Where(instance => CheckPackagesAreInstalled(instance, requiredPackages) && instance.InstallationVersion.StartsWith(vsMajorVersionString))
                .FirstOrDefault();

            return matchingInstance?.InstallationPath;
        }

        internal static Version ParseInstallationVersion(string installationVersion)
        {
            Version version;
            return Version.TryParse(installationVersion, out version) ? version : new Version(0, 0);
        }

        private bool CheckPackagesAreInstalled(IVisualStudioInfo instance, IEnumerable<string> packages)
        {
            // An empty package list passes for any instance, and names are compared ignoring case.
            var result = packages.All(p => instance.InstalledPackages.Any(x => x.Equals(p, StringComparison.InvariantCultureIgnoreCase)));
            return result;
        }

        private void InitializeVisualStudioWrappers()
        {
            try
            {
                this.visualStudioInstances = this.infosRetriever.GetAllVSInfos()
                    .Where(i => IsVisualStudioInfoValid(i));
            }
            catch (Exception ex)
            {
                new HandledErrorMetricsReporter().ReportAsync(ex, "VisualStudioDetectionError");

                this.visualStudioInstances = new List<IVisualStudioInfo>();
            }
        }

        private bool IsVisualStudioInfoValid(IVisualStudioInfo info)
        {
            this.infoLogger.LogInfo(info);

            return !string.IsNullOrEmpty(info.Sku) &&
                   info.InstalledPackages != null &&
                   !string.IsNullOrEmpty(info.InstallationVersion);
        }

        private string GetVSMajorVersionString(VSVersion vsVersion)
        {
            var vsMajorVersionString = string.Empty;

            switch (vsVersion)
            {
                case VSVersion.VS2017:
                    vsMajorVersionString = "15";
                    break;

                case VSVersion.VS2019:
                    vsMajorVersionString = "16";
                    break;

                case VSVersion.VS2022:
                    vsMajorVersionString = "17";
                    break;
            }

            return vsMajorVersionString;
        }
    }
}
