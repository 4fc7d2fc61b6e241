/*
 * Contract reporting an InstallationState, computed either from detection info or from a
 * detectable component.
 */
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application
{
    public interface IInstallationStateDetector
    {
        InstallationState GetInstallationState(DetectionInfoBase detectionInfo);

        InstallationState GetInstallationState(IDetectableComponent component);
    }
}
