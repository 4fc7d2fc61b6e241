using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class TroubleshootingView : UserControl
    {

        /// <summary>
        /// Content and hyperlink behaviour come from the markup and its data context.
        /// </summary>
        public TroubleshootingView()
        {
            this.InitializeComponent();
        }

    }
}
