using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;


namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class InstallerDialog : DialogBase
    {
        /// <summary>
        /// The shown options are the answers the user can choose from.
        /// </summary>
        public InstallerDialog(string title, string message, IList<DialogOption> options)
        {
            this.InitializeComponent();
            // Abort is the result if the dialog closes without an option being chosen.
            this.DialogResult = DialogOption.Abort;
            // The view model receives this dialog along with the options.
            this.DataContext = new InstallerDialogViewModel(title, message, options, this);
        }

        /// <summary>
        /// This overload also shows an exception's message and details below the main message.
        /// </summary>
        public InstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            this.InitializeComponent();
            this.DialogResult = DialogOption.Abort;
            this.DataContext = new InstallerDialogViewModel(title, message, exceptionMessage, exceptionDetails, options, this);
        }

        public override DialogOption DialogResult { get; set; }
    }
}
