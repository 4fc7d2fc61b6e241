/*
 * Evaluates a prerequisite against detected installation states, creating a fresh
 * InstallationStateCache on each call. CheckBlocked is true when the prerequisite's installer has
 * a blocking condition detected as Installed, or a required condition detected as NotInstalled.
 * CheckApplicable is true when there is no prerequisite condition or that condition is detected as
 * Installed.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class PrerequisiteExtensions
    {
        public static bool CheckBlocked(this IPrerequisiteInfo prerequisite)
        {
            InstallationStateCache installationStateCache = new InstallationStateCache();
            // The blocking check runs first and returns early, so the required condition is not
            // queried when the blocking condition is installed.
            if (prerequisite.InstallPackage.Installer.BlockingCondition != null &&
                installationStateCache.GetInstallationState(prerequisite.InstallPackage.Installer.BlockingCondition) == InstallationState.Installed)
            {
                return true;
            }

            if (prerequisite.InstallPackage.Installer.RequiredCondition != null &&
                installationStateCache.GetInstallationState(prerequisite.InstallPackage.Installer.RequiredCondition) == InstallationState.NotInstalled)
            {
                return true;
            }

            return false;
        }

        public static bool CheckApplicable(this IPrerequisiteInfo prerequisite)
        {
            InstallationStateCache installationStateCache = new InstallationStateCache();
            // A null prerequisite condition makes the prerequisite applicable without any
            // detection.
            return prerequisite.PrerequisiteCondition == null ||
                installationStateCache.GetInstallationState(prerequisite.PrerequisiteCondition) == InstallationState.Installed;
        }
    }
}
