/*
 * Pairs one operation with the state cookie that tracks it, so managers and dependency lists can
 * pass both as one object; with no Equals override, dictionaries and comparisons match instances
 * by reference.
 */
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;

namespace Telerik.OperationFramework
{
    public class ObservableOperation
    {
        private OperationBase operation;
        private IOperationStateCookie cookie;

        public ObservableOperation(OperationBase operation, IOperationStateCookie cookie)
        {
            this.operation = operation;
            this.cookie = cookie;
        }

        public IOperationStateCookie Cookie
        {
            get
            {
                return this.cookie;
            }
        }

        public OperationBase Operation
        {
            get
            {
                return this.operation;
            }
        }
    }
}
