/*
 * Reports whether every operation cookie in a sequence has reached a finished state as
 * OperationFinished defines it. It stops at the first unfinished cookie and returns true for an
 * empty sequence.
 */
using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal static class OperationSequenceCookieExtensions
    {
        public static bool AllOperationsFinished(this IOperationSequenceCookie operationSequenceCookie)
        {
            foreach (IOperationStateCookie item in operationSequenceCookie.OperationCookies)
            {
                if (!item.OperationFinished())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
