/*
 * Implements IInstallationStateEvaluator by calling the DetectableExtensions extension method, so
 * its results share that cache and are cleared by RefreshCache.
 */
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal class InstallationStateEvaluator : IInstallationStateEvaluator
    {
        public InstallationState GetInstallationState(DetectionInfoBase detectionInfo)
        {
            return detectionInfo.GetInstallationState();
        }
    }
}
