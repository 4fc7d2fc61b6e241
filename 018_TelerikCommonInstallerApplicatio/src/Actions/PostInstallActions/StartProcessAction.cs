/*
 * Runs an executable once installation is done. The executable path is the install location, then
 * the info's Directory, then its ProcessFileName. The install location is read from the quoted
 * part of the location field's argument string. The input field's argument string becomes the
 * process arguments. Execute delegates to StartProcess, which hands path, arguments and window
 * settings to the IProcessOperator. Two actions compare as equal by value over their title and
 * action info.
 */
using System.IO;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;

namespace Telerik.CommonInstaller.Application.Actions.PostInstallActions
{
    using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;

    public class StartProcessAction : IPostInstallAction
    {
        private readonly StartProcessActionInfo actionInfo;
        private readonly IField processArguments;
        private readonly IInstallLocationField installLocationField;
        private readonly IProcessOperator processOperator;

        /// <summary>
        /// Supplies a real ProcessOperator; the four-argument overload accepts any other
        /// IProcessOperator.
        /// </summary>
        public StartProcessAction(StartProcessActionInfo actionInfo, IField processArguments, IInstallLocationField processPath)
            :this(actionInfo, processArguments, processPath, new ProcessOperator())
        {
        }

        public StartProcessAction(StartProcessActionInfo actionInfo, IField processArguments, IInstallLocationField installLocationField, IProcessOperator processOperator)
        {
            this.actionInfo = actionInfo;
            this.processArguments = processArguments;
            this.installLocationField = installLocationField;
            this.processOperator = processOperator;
        }

        public string Title
        {
            get
            {
                return this.actionInfo.Title;
            }
        }

        public void Execute()
        {
            this.StartProcess();
        }

        /// <summary>
        /// Matches Equals by hashing only Title and actionInfo with multiplier 83, wrapping on
        /// overflow in the default unchecked context. For example, a Title hash of 1 and an info
        /// hash of 2 give ((1*83)+1)*83+2 = 6974. A null actionInfo makes Title throw here.
        /// </summary>
        public override int GetHashCode()
        {
            var storedValue = 83;
            return ((1 * storedValue) + this.Title.GetHashCode()) * storedValue + this.actionInfo.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The reference check comes first, so an instance equals itself without touching
            // actionInfo.
            if (this == obj)
            {
                return true;
            }

            var other = obj as StartProcessAction;

            if (other == null)
            {
                return false;
            }

            // The argument field, location field and operator play no part, so actions built from
            // the same info but different fields compare equal.
            if (this.Title != other.Title || !this.actionInfo.Equals(other.actionInfo))
            {
                return false;
            }

            return true;
        }

        private void StartProcess()
        {
            // Any missing collaborator turns the action into a silent no-op instead of an error.
            if (this.processArguments == null || this.actionInfo == null || this.installLocationField == null)
            {
                return;
            }

            var processPath = this.GetProcessFileLocation();

            // A nonexistent executable, for example from a wrong install location or Directory, is
            // skipped without error.
            if (File.Exists(processPath))
            {
                var arguments = this.processArguments.GetArguments();
                var createNoWindow = this.actionInfo.CreateNoWindow;
                var shellExecute = this.actionInfo.UseShellExecute;
                var processWindowStyle = this.actionInfo.ProcessWindowStyle;
                // Window and shell options come straight from the action info; applying them is
                // left to the IProcessOperator.
                this.processOperator.Start(arguments, createNoWindow, processPath, shellExecute, processWindowStyle);
            }
        }

        private string GetProcessFileLocation()
        {
            // By Path.Combine rules, a rooted Directory replaces the install location, and an
            // empty install location leaves a path relative to the working directory.
            var directoryPath = Path.Combine(this.GetInstallLocation(), this.actionInfo.Directory);
            var processFileName = this.actionInfo.ProcessFileName;

            return Path.Combine(directoryPath, processFileName);
        }

        /// <summary>
        /// Takes everything from the first double quote onward and trims quotes from both ends. For
        /// an argument of the form KEY="C:\Tools", the substring is "C:\Tools" and the result is
        /// C:\Tools.
        /// </summary>
        private string GetInstallLocation()
        {
            if (this.installLocationField == null)
            {
                return string.Empty;
            }

            var installArgument = this.installLocationField.GetArguments();
            var installLocationStart = installArgument.IndexOf("\"");

            // Without a quote no location can be extracted, so an empty string is returned and the
            // executable path depends on Directory alone.
            if (installLocationStart < 0)
            {
                return string.Empty;
            }

            // The location is assumed to run to the end of the string; Trim removes quote
            // characters only at the two ends.
            return installArgument.Substring(installLocationStart).Trim('\"');
        }
    }
}
