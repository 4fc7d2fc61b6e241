    /*
     * Code-behind for a configuration page, handling two events raised by its markup.
     */
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.CommonInstaller.InstallerUIBase.Pages;

    namespace Telerik.CommonInstaller.ControlPanel.Pages
    {
        public partial class TeamPulseConfigurationPage : NavigationPageBase
        {
            public TeamPulseConfigurationPage()
            {
                this.InitializeComponent();
            }

            /// <summary>
            /// Moves keyboard focus onto the clicked button.
            /// </summary>
            private void Button_Click(object sender, RoutedEventArgs e)
            {
                ((Button)sender).Focus();
            }

            /// <summary>
            /// Fires each time a binding on the error text updates its target, and scrolls the
            /// settings viewer to its end.
            /// </summary>
            private void TextBlockError_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
            {
                this.SqlSettingsScrollViewer.ScrollToBottom();
            }
        }
    }
