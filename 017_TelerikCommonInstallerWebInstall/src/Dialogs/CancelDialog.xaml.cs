/*
 * Dialog asking whether to cancel. It builds its view model with a reference to itself, and its
 * result starts as Cancel.
 */
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class CancelDialog : DialogBase
    {
        public CancelDialog() : base()
        {
            InitializeComponent();

            // Set before the view model exists, so Cancel is the result until something assigns
            // another option.
            DialogResult = DialogOption.Cancel;
            this.DataContext = new CancelDialogViewModel(this);
        }

        public override DialogOption DialogResult
        {
            get; set;
        }
    }
}
