/*
 * Supplies the web installer's window for the blocking-issues dialog. The base service takes the
 * owner window, and this subclass only overrides the window-creation hook so the window comes from
 * the shared DialogFactory.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    public class BlockingIssuesInfoDialogService : BlockingIssuesInfoDialogServiceBase
    {
        public BlockingIssuesInfoDialogService(Window owner) :
            base(owner) { }

        /// <summary>
        /// Hands the view model to the factory and returns the window it builds.
        /// </summary>
        protected override Window BlockingIssuesInfoWindow(BlockingIssuesInfoViewModel viewModel)
        {
            return DialogFactory.Instance.CreateBlockingIssuesInfoWindow(viewModel);
        }
    }
}
