/*
 * Troubleshooting dialog that hands a title, an optional message and an optional url, along with
 * the dialog itself, to its view model; its result defaults to OK.
 */
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class ConnectivityTroubleshootingDialog : DialogBase
    {
        /// <summary>
        /// The shorter constructors chain to the three-argument one and pass null for the omitted
        /// message and url.
        /// </summary>
        public ConnectivityTroubleshootingDialog(string title)
            : this(title, null, null)
        { }

        public ConnectivityTroubleshootingDialog(string title, string message)
            : this(title, message, null)
        { }

        public ConnectivityTroubleshootingDialog(string title, string message, string url)
        {
            this.InitializeComponent();
            this.DataContext = new ConnectivityTroubleshootingDialogViewModel(title, message, url, this);
            this.DialogResult = DialogOption.OK;
        }

        public override DialogOption DialogResult { get; set; }

        /// <summary>
        /// Moves keyboard focus onto the clicked button; sender must be a Button or the cast
        /// throws.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.Button)sender).Focus();
        }
    }
}
