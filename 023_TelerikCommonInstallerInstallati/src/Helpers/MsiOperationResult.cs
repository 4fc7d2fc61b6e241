/*
 * Outcome of an MSI operation: its result type, plus the path of the log written for it. Both
 * properties are set only in the constructor.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    public class MsiOperationResult
    {
        /// <summary>
        /// Without a log path, OperationLogPath is the empty string, never null.
        /// </summary>
        public MsiOperationResult(MsiOperationResultType resultType)
            : this(resultType, string.Empty)
        {
        }

        public MsiOperationResult(MsiOperationResultType resultType, string operationLogPath)
        {
            this.ResultType = resultType;
            this.OperationLogPath = operationLogPath;
        }

        public MsiOperationResultType ResultType { get; private set; }

        public string OperationLogPath { get; private set; }
    }
}
