/*
 * Holds what an executable installation needs: path, arguments, log locations, the skip flag and
 * the dialog delegate. It also creates the ExeInstallationOperation that runs it.
 */
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.OperationFramework;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.Installation.Exe
{
    /// <summary>
    /// Runs an installer executable. One that is not built on Windows Installer does not wait for a
    /// running Windows Installer; two start infos for the same file and arguments are the same run.
    /// </summary>
    public class ExeInstallationOperationStartInfo : OperationStartInfoBase
    {
        public ExeInstallationOperationStartInfo(
            string operationTitle,
            string operationResourceName,
            string filePath,
            string arguments,
            string[] logFileLocations,
            bool skipWindowsInstallerCheck,
            HandleInstallerDialogDelegate handleInstallerDialog)
            : base(operationTitle, operationResourceName)
        {
            this.FilePath = filePath;
            this.Arguments = arguments;
            this.LogFileLocations = logFileLocations;
            this.SkipWindowsInstallerCheck = skipWindowsInstallerCheck;
            this.HandleInstallerDialog = handleInstallerDialog;
        }

        /// <summary>
        /// Copy constructor for subclasses. It also carries over the Tag, which the main
        /// constructor does not set.
        /// </summary>
        protected ExeInstallationOperationStartInfo(ExeInstallationOperationStartInfo startInfo)
            : this(startInfo.OperationTitle, startInfo.OperationResourceName, startInfo.FilePath, startInfo.Arguments,
                  startInfo.LogFileLocations, startInfo.SkipWindowsInstallerCheck, startInfo.HandleInstallerDialog)
        {
            this.Tag = startInfo.Tag;
        }

        public string FilePath { get; private set; }

        public string Arguments { get; private set; }

        public string[] LogFileLocations { get; private set; }

        public bool SkipWindowsInstallerCheck { get; private set; }

        public HandleInstallerDialogDelegate HandleInstallerDialog { get; private set; }

        protected override OperationBase CreateOperation()
        {
            return new ExeInstallationOperation(this);
        }

        protected override bool EqualTo(object obj)
        {
            // Equality compares hash codes only, so it follows GenerateHashCode.
            return obj is ExeInstallationOperationStartInfo && obj.GetHashCode() == this.GetHashCode();
        }

        protected override int GenerateHashCode()
        {
            // Path and arguments are joined by a space, and a null part counts as empty. The hash
            // is case-sensitive: "setup.exe" with "/q" hashes "setup.exe /q", and a path differing
            // only in case gives a different hash.
            return string.Concat(this.FilePath, " ", this.Arguments).GetHashCode();
        }
    }
}
