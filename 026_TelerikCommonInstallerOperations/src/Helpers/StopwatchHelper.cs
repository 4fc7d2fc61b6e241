/*
 * Extension returning a stopwatch's elapsed time as whole seconds, truncated: 4.9 seconds gives 4.
 */
using System.Diagnostics;

namespace Telerik.CommonInstaller.Operations.Helpers
{
    public static class StopwatchHelper
    {
        public static int GetTotalElapsedSeconds(this Stopwatch stopwatch)
        {
            return (int)stopwatch.Elapsed.TotalSeconds;
        }
    }
}
