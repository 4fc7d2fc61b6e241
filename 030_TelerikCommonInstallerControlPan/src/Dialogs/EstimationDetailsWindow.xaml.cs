/*
 * Window for estimation details whose view model gets a back reference through IView, so it can
 * close the window.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class EstimationDetailsWindow : Window, IView
    {
        public EstimationDetailsWindow()
        {
            this.InitializeComponent();
        }

        void IView.Close()
        {
            this.Close();
        }

        public static EstimationDetailsWindow Create(EstimationDetailsWindowViewModel viewModel)
        {
            var window = new EstimationDetailsWindow();
            // The view model gets its view before binding; the explicit IView.Close above forwards
            // to Window.Close.
            viewModel.View = window;
            window.DataContext = viewModel;
            return window;
        }
    }
}
