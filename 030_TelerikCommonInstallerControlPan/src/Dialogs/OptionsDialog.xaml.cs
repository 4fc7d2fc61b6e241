using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class OptionsDialog : Window, IView
    {   
        public OptionsDialog()
        {
            this.InitializeComponent();
        }

        void IView.Close()
        {
            this.Close();
        }
    }
}
