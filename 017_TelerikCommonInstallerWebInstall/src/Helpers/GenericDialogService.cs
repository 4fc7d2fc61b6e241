/*
 * The shared generic dialog service over the web installer's own message dialog.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    /// <summary>
    /// Only the building of the message dialog is overridden; everything else comes from
    /// GenericDialogServiceBase.
    /// </summary>
    public class GenericDialogService : GenericDialogServiceBase
    {
        /// <summary>
        /// The owner window is passed to the base constructor unchanged.
        /// </summary>
        public GenericDialogService(Window owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The title, message and option list are passed unchanged to DialogFactory.Instance, which
        /// builds an InstallerDialog from them.
        /// </summary>
        protected override DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, options);
        }
    }
}
