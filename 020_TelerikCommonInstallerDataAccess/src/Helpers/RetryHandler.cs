/*
 * Runs an operation and retries it after failures, with pauses that grow each time. After a
 * success that followed at least one failure, it tells the error handler how many retries were
 * needed and gives it the last exception. A success on the first try never calls the handler. The
 * generic overload gets the function's result by assigning it inside a closure passed to the void
 * overload.
 */
using System;
using System.Threading;

namespace Telerik.CommonInstaller.DataAccess.Helpers
{
    public class RetryHandler
    {
        private const int InitialTransientFaultWaitTime = 1200;
        private const int TransientFaultWaitTimeIncrement = 1000;
        private const int DefaultRetryCount = 6;

        public static T Execute<T>(Func<T> func, Action<int, Exception> errorHandler, int retryCount = DefaultRetryCount)
        {
            var result = default(T);
            Execute(() => { result = func(); }, errorHandler, retryCount);
            return result;
        }

        public static void Execute(Action action, Action<int, Exception> errorHandler, int retryCount = DefaultRetryCount)
        {
            try
            {
                action();
            }
            catch (Exception transientFaultError)
            {
                Retry(action, transientFaultError, errorHandler, retryCount);
            }
        }

        /// <summary>
        /// The first retry runs with no pause. With the default count of 6, five retries run in the
        /// loop, with sleeps of 1200, 2200, 3200, 4200 and 5200 ms after each failure, and then one
        /// final attempt.
        /// </summary>
        private static void Retry(Action action, Exception transientFaultError, Action<int, Exception> errorHandler, int retryCount)
        {
            var retryIndex = retryCount;
            var waitTime = InitialTransientFaultWaitTime;
            Exception lastError = transientFaultError;
            while (retryIndex > 1)
            {
                retryIndex--;
                try
                {
                    action();
                    // The retry number passed is 1 for the first retry, together with the previous
                    // failure's exception.
                    errorHandler(retryCount - retryIndex, lastError);
                    return;
                }
                catch (Exception exception)
                {
                    lastError = exception;
                    Thread.Sleep(waitTime);
                    waitTime += TransientFaultWaitTimeIncrement;
                }
            }
            // This last attempt is not guarded, so its exception reaches the caller. With a
            // retryCount of 1 or less, the loop is skipped and only this attempt runs.
            action();
            errorHandler(retryCount, lastError);
        }
    }
}
