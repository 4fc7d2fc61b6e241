/*
 * Represents an installed product whose version is not resolved, keeping only the installer
 * relation it was created with; it serves as both an undetermined and an installed product
 * version.
 */
using Telerik.CommonInstaller.Application.Helpers;
using RelatedInstallerDetector = Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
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
