/*
 * Reports the latest installed product version, and whether more than one version is installed.
 */
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;

namespace Telerik.CommonInstaller.Application.Helpers;

public interface IProductVersionDetector
{
    IInstalledProductVersion GetLatestInstalledProductVersion();
    bool CheckMultipleVersionsInstalled();
}
