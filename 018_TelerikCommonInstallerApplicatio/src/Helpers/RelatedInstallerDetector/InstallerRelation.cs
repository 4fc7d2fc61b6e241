/*
 * Classifies a related installer: no relation, previous, parallel previous, conflicting, newer or
 * identical version.
 */
namespace Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector
{
    public enum InstallerRelation
    {
        None,
        PreviousVersion,
        ParallelPreviousVersion,
        ConflictingVersion,
        NewerVersion,
        Identical
    }
}
