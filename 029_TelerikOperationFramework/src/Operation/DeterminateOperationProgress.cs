/*
 * Progress report with a message and a percentage that is range-checked on construction.
 */
using System;

namespace Telerik.OperationFramework.Operation
{
    public class DeterminateOperationProgress : OperationProgress
    {
        public DeterminateOperationProgress(string progressMessage, int progressPercentage)
            : base(progressMessage)
        {
            // Accepts 0 through 100 inclusive: 100 passes, while 101 or -1 throws before the
            // property is set.
            if (progressPercentage < 0 || progressPercentage > 100)
            {
                throw new ArgumentOutOfRangeException("progressPercentage", progressPercentage, "progressPercentage must be between 0 and 100");
            }
            this.ProgressPercentage = progressPercentage;
        }
        public int ProgressPercentage { get; private set; }
    }
}
