/*
 * Shows the bundled help document. When the control loads, the XPS file is opened read-only from a
 * path relative to the process's working directory, its fixed document sequence is handed to the
 * viewer, and the package is kept open so the viewer can load its pages on demand.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps.Packaging;

namespace Telerik.CommonInstaller.ControlPanel.Controls
{
    /// <summary>
    /// Interaction logic for DocumenationViewer.xaml
    /// </summary>
    public partial class DocumenationViewer : UserControl  
    {
        private const string DocumentationRelativePath = @"Help\ControlPanelHelp.xps";

        private XpsDocument xpsDocument;

        public DocumenationViewer()
        {
            this.InitializeComponent();
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (this.xpsDocument == null)
            {
                this.xpsDocument = new XpsDocument(DocumentationRelativePath, FileAccess.Read);
            }

            this.viewer.Document = this.xpsDocument.GetFixedDocumentSequence();
        }        
    }
}
