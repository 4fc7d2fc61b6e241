/*
 * Finds, once at construction, the installed Visual Studio with the highest installation version,
 * and uses it to open solutions and to report its product year. Instances come from
 * VSInfosRetriever; if there are none, IsVisualStudioAvailable is false.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Telerik.CommonInstaller.Detection.Helpers;
    using Telerik.CommonInstaller.DataModels.Detection;
    using VisualStudioDetection;

    public class VisualStudioWrapper
    {
        private VSInfosRetriever vsInfosRetriever;
        private IVisualStudioInfo latestVSInfo;

        public VisualStudioWrapper()
            : this(new VSInfosRetriever())
        {
        }

        internal VisualStudioWrapper(VSInfosRetriever vsInfosRetriever)
        {
            this.vsInfosRetriever = vsInfosRetriever;
            this.latestVSInfo = this.GetLatestVSInfo();
        }

        public bool IsVisualStudioAvailable
        {
            get
            {
                return this.latestVSInfo != null;
            }
        }

        /// <summary>
        /// Requires that a Visual Studio was found, so callers check IsVisualStudioAvailable first;
        /// the solution path is quoted so that a path with spaces arrives as one argument.
        /// </summary>
        public void LaunchLatestVisualStudioWithSolution(string solutionPath)
        {
            var psi = new ProcessStartInfo()
            {
                FileName = Path.Combine(latestVSInfo.InstallationPath, @"Common7\IDE\devenv"),
                Arguments = "\"" + solutionPath + "\"",
            };

            Process.Start(psi);
        }

        public string GetLatestVSVersion()
        {
            // Maps the major version prefix to a product name, so 16.11.2 gives VS2019; a version
            // outside 15 to 17 gives Undetermined.
            if (this.latestVSInfo.InstallationVersion.StartsWith("17."))
            {
                return VSVersion.VS2022.ToString();
            }
            else if (this.latestVSInfo.InstallationVersion.StartsWith("16."))
            {
                return VSVersion.VS2019.ToString();
            }           
            else if (this.latestVSInfo.InstallationVersion.StartsWith("15."))
            {
                return VSVersion.VS2017.ToString();
            }

            return "Undetermined";
        }

        private IVisualStudioInfo GetLatestVSInfo()
        {
            var allVsInstances = this.vsInfosRetriever.GetAllVSInfos().ToList();
            // Comparing y to x sorts in descending order, so 17.8.1 comes before 16.11.2 and the
            // first element is the newest.
            allVsInstances.Sort((x, y) => ParseVersion(y.InstallationVersion).CompareTo(ParseVersion(x.InstallationVersion)));

            return allVsInstances.FirstOrDefault();
        }

        private static System.Version ParseVersion(string version)
        {
            System.Version parsed;
            // An unparsable version becomes 0.0 and so sorts last instead of throwing.
            return System.Version.TryParse(version, out parsed) ? parsed : new System.Version();
        }
    }
}
