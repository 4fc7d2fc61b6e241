/*
 * Installed product version whose details are not known, described instead only by an
 * InstallerRelation from RelatedInstallerDetector.
 */
using Telerik.CommonInstaller.Application.Helpers;
using RelatedInstallerDetector = Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;

namespace Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection
{
    public interface IUndeterminedProductVersion : IInstalledProductVersion
    {
        RelatedInstallerDetector.InstallerRelation Relation { get; }
    }
}
