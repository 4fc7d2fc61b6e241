/*
 * Gives the generic dialog service base its concrete installer dialog. Title, message and the
 * allowed options are forwarded to DialogFactory, and the owner window goes to the base.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class GenericDialogService : GenericDialogServiceBase
    {
        public GenericDialogService(Window owner)
            : base(owner)
        {
        }

        protected override DialogBase CreateInstallerDialog(
            string title, string message, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, options);
        }
    }
}
