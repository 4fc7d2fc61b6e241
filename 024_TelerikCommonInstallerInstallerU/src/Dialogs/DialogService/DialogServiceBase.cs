/*
 * Base of the dialog services: every dialog they open belongs to the owner window the service
 * was made for, and opens centred over it.
 */
using System.Windows;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    public abstract class DialogServiceBase
    {
        private readonly Window owner;

        protected DialogServiceBase(Window owner)
        {
            this.owner = owner;
        }

        protected void InitializeWindow(Window window)
        {
            window.Owner = this.owner;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowInTaskbar = false;
        }
    }
}
