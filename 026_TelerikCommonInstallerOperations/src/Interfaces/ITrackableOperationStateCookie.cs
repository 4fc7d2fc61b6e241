/*
 * Extends the framework state cookie with the kind of operation it tracks.
 */
namespace Telerik.CommonInstaller.Operations.Interfaces
{
    using OperationFramework.Interfaces;

    public interface ITrackableOperationStateCookie : IOperationStateCookie
    {
        TrackableOperationType OperationType { get; }
    }
}
