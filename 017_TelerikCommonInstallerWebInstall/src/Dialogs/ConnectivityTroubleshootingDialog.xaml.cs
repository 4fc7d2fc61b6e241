/*
 * Dialog that explains a connectivity problem with a title, an optional message and an optional
 * link. The shorter constructors chain to the full one and pass null for the parts they leave out.
 * All the text goes to a view model that also receives the dialog, and the result starts as Ok.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class ConnectivityTroubleshootingDialog : DialogBase
    {
        public ConnectivityTroubleshootingDialog(string title)
            : this(title, null, null)
        {
        }

        public ConnectivityTroubleshootingDialog(string title, string message)
            : this(title, message, null)
        {
        }

        public ConnectivityTroubleshootingDialog(string title, string message, string url)
            : base()
        {
            InitializeComponent();

            this.DataContext = new ConnectivityTroubleshootingDialogViewModel(title, message, url, this);
            // OK, not Cancel as in the other dialogs, stays the result until something assigns
            // another option.
            DialogResult = DialogOption.OK;
        }

        public override DialogOption DialogResult
        {
            get; set;
        }

        /// <summary>
        /// The handler only gives keyboard focus to the clicked button; the cast throws if the
        /// sender is not a Button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
           ((Button)sender).Focus();
        }
    }
}
