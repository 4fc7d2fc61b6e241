/*
 * Filters an install info's packages down to those that have no blocking issues. The check goes
 * through a single static PackageBlockingIssuesChecker that is created lazily and can be replaced
 * through the internal setter.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class IInstallInfoExtensions
    {
        /// <summary>
        /// This field is static, so one checker serves every call in the process. Setting it to
        /// null makes the getter build a fresh default on the next read.
        /// </summary>
        private static IPackageBlockingIssuesChecker packageBlockingIssuesChecker;

        internal static IPackageBlockingIssuesChecker PackageBlockingIssuesChecker
        {
            get
            {
                if (packageBlockingIssuesChecker == null)
                {
                    packageBlockingIssuesChecker = new PackageBlockingIssuesChecker(
                        new PrerequisitesHelper(),
                        new InstallationStateCache());
                }

                return packageBlockingIssuesChecker;
            }

            set
            {
                packageBlockingIssuesChecker = value;
            }
        }

        public static IList<IInstallPackage> GetNonBlockedPackages(this IInstallInfo installInfo)
        {
            // Package order is kept. A package passes only when the checker returns an empty
            // sequence, and Count() enumerates all of its issues.
            return installInfo.InstallPackages.Where(p => PackageBlockingIssuesChecker.GetPackageBlockingIssues(p).Count() == 0).ToList();
        }
    }
}
