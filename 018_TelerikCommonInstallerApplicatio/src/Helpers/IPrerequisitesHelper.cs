/*
 * Finds missing prerequisite packages for either one package or a list of packages, and each comes
 * in three forms: all missing, only the blocked ones, or only the not blocked ones.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public interface IPrerequisitesHelper
    {
        IList<IInstallPackage> GetMissingPrerequisites(IInstallPackage installerInfo);
        IList<IInstallPackage> GetMissingBlockedPrerequisites(IInstallPackage installerInfo);
        IList<IInstallPackage> GetMissingNotBlockedPrerequisites(IInstallPackage installerInfo);
        /// <summary>
        /// These list overloads mirror the single-package ones above, and they also return an IList
        /// that callers can index.
        /// </summary>
        IList<IInstallPackage> GetMissingPrerequisites(IList<IInstallPackage> installPackages);
        IList<IInstallPackage> GetMissingBlockedPrerequisites(IList<IInstallPackage> installPackages);
        IList<IInstallPackage> GetMissingNotBlockedPrerequisites(IList<IInstallPackage> installPackages);
    }
}
