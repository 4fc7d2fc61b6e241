using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.SystemWrappers;

namespace Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection
{
    public class UndeterminedProductVersion : IUndeterminedProductVersion, IInstalledProductVersion
    {
        public UndeterminedProductVersion(RelatedInstallerDetector.InstallerRelation relation)
        {
            Relation = relation;
        }

        public RelatedInstallerDetector.InstallerRelation Relation { get; private set; }
    }
}
