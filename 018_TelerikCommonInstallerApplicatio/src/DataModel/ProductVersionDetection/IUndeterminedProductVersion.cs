using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection
{
    public interface IUndeterminedProductVersion : IInstalledProductVersion
    {
        RelatedInstallerDetector.InstallerRelation Relation { get; }
    }
}
