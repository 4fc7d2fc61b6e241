/*
 * Ties the generic dialog service base to this application. The owner window goes to the base
 * constructor, and CreateInstallerDialog forwards title, message and options unchanged to
 * DialogFactory.Instance.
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
        { }

        protected override DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, options);
        }
    }
}
