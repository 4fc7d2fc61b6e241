/*
 * Ways a product's versions may coexist; MsiInstallerInfo falls back to SingleVersionInstalled
 * when none is given.
 */
namespace Telerik.CommonInstaller.DataModels
{
    public enum UpgradeStrategy
    {
        Unknown = 0,
        ParallelMajorVersions = 1,
        SingleVersionInstalled = 2,
        SemanticParallelMajorVersions = 3
    }
}
