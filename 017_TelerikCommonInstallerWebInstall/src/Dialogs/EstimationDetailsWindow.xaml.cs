/*
 * Window showing the details of a time estimate. Create links a prepared view model both ways: the
 * view model gets the window as its View and can close it through IView, and the window uses the
 * view model as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    /// <summary>
    /// Interaction logic for EstimationDetailsWindow.xaml
    /// </summary>
    public partial class EstimationDetailsWindow : Window, IView
    {
        public EstimationDetailsWindow()
        {
            InitializeComponent();
        }

        public static EstimationDetailsWindow Create(EstimationDetailsWindowViewModel viewModel)
        {
            EstimationDetailsWindow result = new EstimationDetailsWindow();
            viewModel.View = result;

            result.DataContext = viewModel;
            return result;
        }

        #region IView

        /// <summary>
        /// Explicit implementation, reachable only through an IView reference, that forwards to
        /// Window.Close.
        /// </summary>
        void IView.Close()
        {
            this.Close();
        }

        #endregion
    }
}
