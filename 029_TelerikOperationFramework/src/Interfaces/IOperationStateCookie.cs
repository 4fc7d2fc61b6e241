/*
 * Read-only view of one operation for observers: its title, current state, error details and
 * progress. Events fire when the state or progress changes, and a settable Tag object is included.
 */
using System;
using Telerik.OperationFramework.Operation;

namespace Telerik.OperationFramework.Interfaces
{
    public interface IOperationStateCookie
    {
        event EventHandler OperationStateChanged;
        event EventHandler OperationProgressChanged;
        string OperationTitle
        { 
            get;
        }

        OperationState OperationState
        { 
            get;
        }

        ErrorDetails ErrorDetails
        {
            get;
        }
        
        OperationProgress OperationProgress
        {
            get;
        }

        object Tag
        {
            get;
            set;
        }
    }
}
