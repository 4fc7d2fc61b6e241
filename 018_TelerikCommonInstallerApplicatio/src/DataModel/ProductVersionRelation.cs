/*
 * Relation between two product versions, used to pick conflicting and removed actions.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
    public enum ProductVersionRelation
    {
        None,
        PreviousVersion,
        ParallelPreviousVersion,
        NewerVersion,
        Identical,
        ConflictingVersion
    }
}
