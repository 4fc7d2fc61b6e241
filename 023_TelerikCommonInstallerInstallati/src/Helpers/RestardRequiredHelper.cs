/*
 * Checks the shared restart flag in RestartOperator before an installation runs. If a prerequisite
 * has set that flag, it shows the user a restart-required dialog naming the prerequisite. It then
 * returns false so the caller does not continue.
 */
using Telerik.CommonInstaller.Installation.DialogHandler;

namespace Telerik.CommonInstaller.Installation.Helpers
{
    public class RestardRequiredHelper
    {
        private const string RestartRequiredFormatString = "A product prerequisite requires restart. Please, restart your machine and run the installation again.\r\nPrerequisite details: ({0})";
        private readonly DialogHandlerBase dialogHandler;

        public RestardRequiredHelper(DialogHandlerBase dialogHandler)
        {
            this.dialogHandler = dialogHandler;
        }

        public bool EnsureRestartNotRequired()
        {
            if (!RestartOperator.Instance.RestartRequired)
            {
                return true;
            }

            // The dialog has only an OK button, so the user cannot choose to continue. The reason
            // placed in the message is the last title passed to SetRestartRequired.
            dialogHandler.OnDialogRequest(string.Format(RestartRequiredFormatString, RestartOperator.Instance.Reason), DialogType.RestartRequired, InstallerMessageButtons.OK);
            return false;
        }
    }
}
