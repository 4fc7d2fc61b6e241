/*
 * Classifies how a second installer relates to a first one by comparing upgrade code, product code
 * and version. The checks run in a fixed order, and the first one that matches decides. A
 * different upgrade code means the two are unrelated. The same product code and version means they
 * are identical, and sharing only one of the two is a conflict. Otherwise the strictly lower or
 * higher version decides between an older and a newer relation.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector
{
    public static class MsiInstallerInfoExtensions
    {
        public static InstallerRelation GetRelation(this IMsiInstallerInfo originalInstaller, IMsiInstallerInfo installer)
        {
            if (originalInstaller.UpgradeCode != installer.UpgradeCode)
            {
                return InstallerRelation.None;
            }
            else if (originalInstaller.ProductCode == installer.ProductCode && originalInstaller.Version == installer.Version && originalInstaller.UpgradeCode == installer.UpgradeCode)
            {
                return InstallerRelation.Identical;
            }
            else if (originalInstaller.ProductCode == installer.ProductCode || originalInstaller.Version == installer.Version)
            {
                return InstallerRelation.ConflictingVersion;
            }
            else if (originalInstaller.Version < installer.Version)
            {
                return InstallerRelation.NewerVersion;
            }
            else if (originalInstaller.Version > installer.Version)
            {
                // For an older second version the answer depends on the first installer's upgrade
                // strategy. With SemanticParallelMajorVersions, 3.2 against 3.1 gives
                // PreviousVersion but 3.2 against 2.9 gives ParallelPreviousVersion.
                // ParallelMajorVersions also needs the minor to match, so 3.2 against 3.1 is
                // parallel there.
                switch (originalInstaller.UpgradeStrategy)
                {
                    case DataModels.UpgradeStrategy.SemanticParallelMajorVersions:
                        if (originalInstaller.Version.Major == installer.Version.Major)
                        {
                            return InstallerRelation.PreviousVersion;
                        }

                        return InstallerRelation.ParallelPreviousVersion;
                    case DataModels.UpgradeStrategy.ParallelMajorVersions:
                        if (originalInstaller.Version.Major == installer.Version.Major && originalInstaller.Version.Minor == installer.Version.Minor)
                        {
                            return InstallerRelation.PreviousVersion;
                        }

                        return InstallerRelation.ParallelPreviousVersion;
                    case DataModels.UpgradeStrategy.SingleVersionInstalled:
                        return InstallerRelation.PreviousVersion;
                }
            }

            // Also reached for an upgrade strategy that the switch does not handle.
            return InstallerRelation.None;
        }
    }
}
