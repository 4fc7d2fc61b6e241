using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class ConnectivityTroubleshootingView : UserControl
    {
        #region .ctor
        /// <summary>
        /// Everything this view shows comes from its markup and data context.
        /// </summary>
        public ConnectivityTroubleshootingView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
