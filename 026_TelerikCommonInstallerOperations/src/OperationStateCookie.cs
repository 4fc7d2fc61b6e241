/*
 * Concrete cookie that passes its title and operation to the framework base cookie and stores a
 * trackable operation kind alongside them.
 */
namespace Telerik.CommonInstaller.Operations
{
    using Interfaces;
    using OperationFramework;
    using OperationFramework.Operation;

    internal class OperationStateCookie : OperationFramework.OperationStateCookie, ITrackableOperationStateCookie
    {
        public OperationStateCookie(string title, OperationBase operation, TrackableOperationType operationType) :
            base(title, operation)
        {
            // Assigned only here; the private setter stops outside code from changing it.
            this.OperationType = operationType;
        }

        public TrackableOperationType OperationType { get; private set; }
    }
}
