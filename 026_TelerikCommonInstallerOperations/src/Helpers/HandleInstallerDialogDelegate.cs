/*
 * Shows an installer message dialog and returns the result the user chose.
 */
using Telerik.CommonInstaller.Installation.Helpers;

namespace Telerik.CommonInstaller.Operations.Helpers
{
    public delegate InstallerMessageResult HandleInstallerDialogDelegate(string message, DialogType dialogType, InstallerMessageButtons buttons);
}
