/*
 * Converts an InstallerRelation value to the ProductVersionRelation member of the same name.
 */
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector
{
    public static class InstallerRelationExtensions
    {
        public static ProductVersionRelation ToProductVersionRelation(this InstallerRelation installerRelation)
        {
            switch (installerRelation)
            {
                case InstallerRelation.None:
                    return ProductVersionRelation.None;
                case InstallerRelation.PreviousVersion:
                    return ProductVersionRelation.PreviousVersion;
                case InstallerRelation.ParallelPreviousVersion:
                    return ProductVersionRelation.ParallelPreviousVersion;
                case InstallerRelation.Identical:
                    return ProductVersionRelation.Identical;
                case InstallerRelation.NewerVersion:
                    return ProductVersionRelation.NewerVersion;
                case InstallerRelation.ConflictingVersion:
                    return ProductVersionRelation.ConflictingVersion;

            }

            // A value that no case matches, such as an integer cast to the enum that names no
            // member, maps to None instead of throwing.
            return ProductVersionRelation.None;
        }
    }
}
