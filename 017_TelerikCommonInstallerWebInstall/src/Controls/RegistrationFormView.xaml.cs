/*
 * Code-behind with an empty role beyond loading the form's XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class RegistrationFormView : UserControl
    {
        public RegistrationFormView()
        {
            this.InitializeComponent();
        }
    }
}
