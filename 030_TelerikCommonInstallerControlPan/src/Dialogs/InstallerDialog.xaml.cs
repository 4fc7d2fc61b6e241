/*
 * General dialog showing a title, a message and a caller-supplied list of DialogOption choices
 * through its view model.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class InstallerDialog : DialogBase
    {
        public InstallerDialog(string title, string message, IList<DialogOption> options)
        {
            this.InitializeComponent();
            // Defaulted to NoToAll before the view model, which receives this dialog, is created;
            // that stays the result unless another option is set.
            this.DialogResult = DialogOption.NoToAll;
            this.DataContext = new InstallerDialogViewModel(title, message, options, this);
        }

        public override DialogOption DialogResult { get; set; }
    }
}
