/*
 * A dialog that lists error troubleshooting guides. Create sets a TroubleshootingWindowViewModel
 * built from the guides as the DataContext, and the Close button handler closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs {
    public partial class TroubleshootingWindow : Window {
        public TroubleshootingWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// Use Create instead of the bare constructor, which leaves DataContext unset and so binds
        /// to no guides.
        /// </summary>
        public static TroubleshootingWindow Create(IList<IErrorTroubleshootingGuide> troubleshootingGuides) {
            return new TroubleshootingWindow {
                DataContext = new TroubleshootingWindowViewModel(troubleshootingGuides)
            };
        }

        private void Close_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
