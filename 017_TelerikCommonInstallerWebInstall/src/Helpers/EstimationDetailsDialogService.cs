/*
 * The shared estimation details service over the web installer's estimation details window.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    /// <summary>
    /// Only the building of the estimation details window is overridden; everything else comes from
    /// EstimationDetailsDialolgServiceBase.
    /// </summary>
    public class EstimationDetailsDialogService : EstimationDetailsDialolgServiceBase
    {
        /// <summary>
        /// The owner window is passed to the base constructor unchanged.
        /// </summary>
        public EstimationDetailsDialogService(Window owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The view model is passed unchanged to DialogFactory.Instance, which builds the web
        /// installer's estimation details window.
        /// </summary>
        protected override Window CreateEstimationDetailsWindow(EstimationDetailsWindowViewModel viewModel)
        {
            return DialogFactory.Instance.CreateEstimationDetailsWindow(viewModel);
        }
    }
}
