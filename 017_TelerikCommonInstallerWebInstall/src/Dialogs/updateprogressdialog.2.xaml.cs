using System.Windows;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class UpdateProgressDialog : Window
    {
        /// <summary>
        /// Any progress shown comes from the markup or from outside this class.
        /// </summary>
        public UpdateProgressDialog()
        {
            this.InitializeComponent();
        }
    }
}
