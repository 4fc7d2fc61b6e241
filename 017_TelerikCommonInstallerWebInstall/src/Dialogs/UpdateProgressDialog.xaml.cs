/*
 * Window shown during an update; its code only loads the XAML, so everything it displays is
 * defined there.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class UpdateProgressDialog : Window
    {
        public UpdateProgressDialog()
        {
            InitializeComponent();
        }
    }
}
