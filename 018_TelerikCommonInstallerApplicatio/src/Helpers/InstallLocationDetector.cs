/*
 * Implements IInstallLocationDetector by passing the upgrade code to an InstallationStateDetector
 * and returning its answer unchanged. The parameterless constructor creates its own detector; the
 * other constructor uses one the caller supplies.
 */
using System;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class InstallLocationDetector : IInstallLocationDetector
    {
        private readonly InstallationStateDetector installationDetectorHelper;

        public InstallLocationDetector()
            : this(new InstallationStateDetector())
        {
        }

        public InstallLocationDetector(InstallationStateDetector installationDetectorHelper)
        {
            // The argument is not checked here, so a null detector only fails on the first lookup.
            this.installationDetectorHelper = installationDetectorHelper;
        }

        public string GetLatestInstalledInstallLocation(Guid upgradeCode)
        {
            return this.installationDetectorHelper.GetLatestInstalledInstallLocation(upgradeCode);
        }
    }
}
