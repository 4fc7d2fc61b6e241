/*
 * Code-behind for the authentication page: it loads the XAML content and handles button clicks by
 * moving focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.WebInstaller.Pages
{
    public partial class AuthenticationPage : NavigationPageBase
    {
        private const string RedirectUri = "http://uri.client.installer";

        public AuthenticationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves keyboard focus onto the clicked button, taking it from whichever control had it;
        /// the cast throws if the sender is not a Button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ((Button)sender).Focus();
        }
    }
}
