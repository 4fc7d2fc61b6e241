using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class TroubleshootingWindow : Window
    {
        public TroubleshootingWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Use this instead of the bare constructor so the window gets its view model over the
        /// given guides.
        /// </summary>
        public static TroubleshootingWindow Create(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            return new TroubleshootingWindow() { DataContext = new TroubleshootingWindowViewModel(troubleshootingGuides) };
        }

        /// <summary>
        /// Closing the window is all the button does; nothing else is reported back.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

}
