/*
 * Cancel confirmation dialog whose result is a DialogOption kept in an overridden auto-property.
 */
using System.Windows;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

    public partial class CancelDialog : DialogBase
    {
        public CancelDialog()
        {
            this.InitializeComponent();
            // Set before the view model, which receives this dialog, is built, so NoToAll is the
            // result unless another option is assigned later.
            this.DialogResult = DialogOption.NoToAll;
            this.DataContext = new CancelDialogViewModel(this);
        }

        public override DialogOption DialogResult { get; set; }
    }
}
