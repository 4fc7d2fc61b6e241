/*
 * Reduces detection info, given as any DetectionInfoBase subtype, to a single InstallationState
 * value.
 */
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers;

public interface IInstallationStateEvaluator
{
    InstallationState GetInstallationState(DetectionInfoBase detectionInfo);
}
