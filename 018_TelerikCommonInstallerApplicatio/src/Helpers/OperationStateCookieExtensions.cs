/*
 * Treats an operation as finished when its state is Completed, Failed or Cancelled; any other
 * state counts as not finished.
 */
using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class OperationStateCookieExtensions
    {
        public static bool OperationFinished(this IOperationStateCookie cookie)
        {
            return cookie.OperationState == OperationState.Completed ||
                    cookie.OperationState == OperationState.Failed ||
                    cookie.OperationState == OperationState.Cancelled;
        }
    }
}
