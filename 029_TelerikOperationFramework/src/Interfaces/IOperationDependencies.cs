/*
 * Contract for the operations a sequence drives: counts them, exposes their state cookies, reports
 * which can start now, and removes finished ones.
 */
using System.Collections.Generic;
using Telerik.OperationFramework.Operation;

namespace Telerik.OperationFramework.Interfaces
{
    public interface IOperationDependencies : IEnumerable<ObservableOperation>
    {
        int OperationCount
        {
            get;
        }

        IEnumerable<IOperationStateCookie> GetCookies();

        HashSet<ObservableOperation> GetOperationsReadyToStart();

        void Remove(ObservableOperation observableOperation);
    }
}
