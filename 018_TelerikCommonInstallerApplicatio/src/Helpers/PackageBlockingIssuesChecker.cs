/*
 * Works out why a package cannot be installed, using three checks: a blocking condition that is
 * installed, a required condition that is not installed, and missing blocked prerequisites
 * reported by the prerequisites helper. GetPackageBlockingIssues returns the distinct non-empty
 * messages in that order. GetBlockingIssuesShortDescription reduces the same checks to one of
 * three fixed headings, or to an empty string. Each call reruns every check, so the detector and
 * helper are queried again each time.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class PackageBlockingIssuesChecker : IPackageBlockingIssuesChecker
    {
        private const string ConditionsNotMetShortDescription = "SYSTEM REQUIREMENTS NOT MET";
        private const string BlockingConditionShortDescription = "INCOMPATIBLE SOFTWARE INSTALLED";
        private const string RequiredConditionShortDescription = "ADDITIONAL SOFTWARE REQUIRED";

        private readonly IPrerequisitesHelper prerequisitesHelper;
        private readonly IInstallationStateDetector installationStateDetector;

        /// <summary>
        /// The public constructor uses a new InstallationStateCache as the state detector; the
        /// internal one accepts any detector.
        /// </summary>
        public PackageBlockingIssuesChecker(IPrerequisitesHelper prerequisitesHelper) : this(prerequisitesHelper, new InstallationStateCache())
        {            
        }

        internal PackageBlockingIssuesChecker(IPrerequisitesHelper prerequisitesHelper, IInstallationStateDetector installationStateDetector)
        {
            this.prerequisitesHelper = prerequisitesHelper;
            this.installationStateDetector = installationStateDetector;
        }

        public IEnumerable<string> GetPackageBlockingIssues(IInstallPackage package)
        {
            List<string> errorMessages = new List<string>();

            string blockingCondition = this.GetPackageBlockingCondition(package);
            // The Contains checks remove repeats. For example, a required condition and a
            // prerequisite that are both named X produce "Requires X." only once.
            if (!string.IsNullOrEmpty(blockingCondition) && !errorMessages.Contains(blockingCondition))
            {
                errorMessages.Add(blockingCondition);
            }

            string requiredCondition = this.GetMissingRequiredCondition(package);
            if (!string.IsNullOrEmpty(requiredCondition) && !errorMessages.Contains(requiredCondition))
            {
                errorMessages.Add(requiredCondition);
            }

            foreach (string message in this.GetMissingBlockedPrerequisites(package))
            {
                if (!string.IsNullOrEmpty(message) && !errorMessages.Contains(message))
                {
                    errorMessages.Add(message);
                }
            }

            return errorMessages;
        }

        public string GetBlockingIssuesShortDescription(IInstallPackage package)
        {
            bool needsBlockingConditionFixup = !string.IsNullOrEmpty(this.GetPackageBlockingCondition(package));
            bool hasRequiredConditions = !string.IsNullOrEmpty(this.GetMissingRequiredCondition(package));
            bool hasPrerequisites = this.GetMissingBlockedPrerequisites(package).Count() != 0;

            string desc = string.Empty;
            // Blocking plus anything missing gives "SYSTEM REQUIREMENTS NOT MET", blocking alone
            // gives "INCOMPATIBLE SOFTWARE INSTALLED", only missing software gives "ADDITIONAL
            // SOFTWARE REQUIRED", and nothing gives an empty string.
            if (needsBlockingConditionFixup && (hasRequiredConditions || hasPrerequisites))
            {
                desc = PackageBlockingIssuesChecker.ConditionsNotMetShortDescription;
            }
            else if (needsBlockingConditionFixup)
            {
                desc = PackageBlockingIssuesChecker.BlockingConditionShortDescription;
            }
            else if (hasRequiredConditions || hasPrerequisites)
            {
                desc = PackageBlockingIssuesChecker.RequiredConditionShortDescription;
            }

            return desc;
        }

        private string GetPackageBlockingCondition(IInstallPackage package)
        {
            // The condition blocks only when its detected state is exactly Installed; a null
            // condition or any other state produces no message.
            if (package.Installer.BlockingCondition != null && this.installationStateDetector.GetInstallationState(package.Installer.BlockingCondition) == InstallationState.Installed)
            {
                return "Incompatible software installed: " + package.Installer.BlockingCondition.Name + ".";
            }

            return string.Empty;
        }

        private string GetMissingRequiredCondition(IInstallPackage package)
        {
            // A required condition counts as missing only when its detected state is exactly
            // NotInstalled.
            if (package.Installer.RequiredCondition != null && this.installationStateDetector.GetInstallationState(package.Installer.RequiredCondition) == InstallationState.NotInstalled)
            {
                return "Requires " + package.Installer.RequiredCondition.Name + ".";
            }

            return string.Empty;
        }

        private IEnumerable<string> GetMissingBlockedPrerequisites(IInstallPackage package)
        {
            // The sequence is lazy, so the text is built only when callers enumerate it, and each
            // enumeration builds it again.
            return this.prerequisitesHelper.GetMissingBlockedPrerequisites(package)
                .Select(pr => "Requires " + pr.Installer.Name + ".");
        }
    }
}
