/*
 * Adapts a WPF window to the dialog view interface. ShowDialog blocks modally until the window
 * closes, then returns the DialogOption that the subclass keeps in DialogResult.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs
{
    public abstract class DialogBase : Window, IDialogView
    {
        public DialogOption ShowDialog()
        {
            base.ShowDialog();

            return DialogResult;
        }

        public abstract DialogOption DialogResult { get; set; }

        /// <summary>
        /// The explicit interface implementation sends the interface's Close to the ordinary
        /// Window.Close.
        /// </summary>
        void IView.Close()
        {
            Close();
        }
    }
}
