/*
 * Window that lists troubleshooting guides for installation errors. Create wraps the guides in a
 * view model used as DataContext, and the only button closes the window. The view model gets no
 * reference to the window.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    /// <summary>
    /// Interaction logic for TroubleshootingWindow.xaml
    /// </summary>
    public partial class TroubleshootingWindow : Window
    {
        public TroubleshootingWindow()
        {
            InitializeComponent();
        }

        public static TroubleshootingWindow Create(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            // Unlike the parameterless constructor, this sets the DataContext the window's
            // bindings need.
            return new TroubleshootingWindow { DataContext = new TroubleshootingWindowViewModel(troubleshootingGuides) };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
