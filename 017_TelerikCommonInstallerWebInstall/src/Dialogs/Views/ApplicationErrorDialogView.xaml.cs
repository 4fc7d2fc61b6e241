/*
 * User control that presents an application error. Its code only loads the XAML, so its content
 * comes from bindings to the data context it sits in.
 */
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class ApplicationErrorDialogView : UserControl
    {
        public ApplicationErrorDialogView()
        {
            InitializeComponent();
        }
    }
}
