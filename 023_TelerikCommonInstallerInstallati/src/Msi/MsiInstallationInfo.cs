/*
 * Describes the install of a package. It holds the package path and builds an argument string that
 * always starts with the finish-URL, reboot-suppression and show-messages properties, followed by
 * any arguments from the caller.
 */
namespace Telerik.CommonInstaller.Installation.Msi
{
    public class MsiInstallationInfo : MsiOperationInfo
    {
        private const string DisableFinishUrlArgumentString = "DISABLE_FINISH_URL=TRUE";
        private const string SuppressRebootArgumentString = "REBOOT=ReallySuppress";
        private const string ShowMessagesArgumentString = "SHOWMESSAGES=TRUE";
        public MsiInstallationInfo(string filePath) :
            this(filePath, string.Empty)
        {
        }

        public MsiInstallationInfo(string filePath, string arguments) :
            base()
        {
            this.FilePath = filePath;

            this.AppendArgument(DisableFinishUrlArgumentString);
            this.AppendArgument(SuppressRebootArgumentString);
            this.AppendArgument(ShowMessagesArgumentString);
            // Null or empty caller arguments are skipped, so nothing extra is added here;
            // subclasses append their own properties after this point.
            this.AppendArgument(arguments);
        }

        public string FilePath { get; set; }
    }
}
