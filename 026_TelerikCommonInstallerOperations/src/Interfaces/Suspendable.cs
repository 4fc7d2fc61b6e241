/*
 * Two event-based contracts: one raises Suspended and Unsuspended events; the other exposes a
 * Suspended flag with a change event.
 */
using System;

namespace Telerik.CommonInstaller.Operations.Interfaces
{
    public interface ISuspendableOperation
    {
        event EventHandler Suspended;
        event EventHandler Unsuspended;
    }

    public interface ISuspendableOperationStateCookie
    {
        event EventHandler SuspendedStateChanged;
        bool Suspended { get; }
    }
}
