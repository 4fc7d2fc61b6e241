/*
 * Window that lists blocking issues. It is meant to be built through Create from a prepared view
 * model, which links the two both ways: the view model gets the window as its View and can close
 * it through IView, and the window takes the view model as its DataContext for its bindings.
 */
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    /// <summary>
    /// Interaction logic for BlockingIssuesInfoWindow.xaml
    /// </summary>
    public partial class BlockingIssuesInfoWindow : Window, IView
    {
        public BlockingIssuesInfoWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this sets both DataContext and the view model's
        /// View.
        /// </summary>
        public static BlockingIssuesInfoWindow Create(BlockingIssuesInfoViewModel viewModel)
        {
            BlockingIssuesInfoWindow result = new BlockingIssuesInfoWindow();
            viewModel.View = result;

            result.DataContext = viewModel;
            return result;
        }

        #region IView

        void IView.Close()
        {
            this.Close();
        }

        #endregion
    }
}
