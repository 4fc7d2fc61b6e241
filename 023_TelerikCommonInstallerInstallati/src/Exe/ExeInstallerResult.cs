/*
 * Holds the outcome of one installer run: the result type, the raw exit code, and the path of the
 * merged log, if one was written.
 */
namespace Telerik.CommonInstaller.Installation.Exe
{
    public class ExeInstallerResult
    {
        /// <summary>
        /// When no merged log exists, OperationLogPath is string.Empty rather than null, so callers
        /// test it for emptiness.
        /// </summary>
        public ExeInstallerResult(ExeInstallerResultType type, int exitCode)
            : this(type, exitCode, string.Empty)
        {
        }

        public ExeInstallerResult(ExeInstallerResultType type, int exitCode, string operationLogPath)
        {
            this.Type = type;
            this.ExitCode = exitCode;
            this.OperationLogPath = operationLogPath;
        }

        public ExeInstallerResultType Type { get; private set; }

        public string OperationLogPath { get; private set; }

        public int ExitCode { get; private set; }
    }
}
