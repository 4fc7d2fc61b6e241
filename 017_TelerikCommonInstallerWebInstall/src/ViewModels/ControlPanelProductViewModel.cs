/*
 * Product view model that starts checked and can be locked. UpdateState(false) unchecks it, makes
 * it read-only, and reports the single blocking issue "Select at least one product" through the
 * base class's hooks.
 */
namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    using System.Collections.Generic;
    using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;
    using Telerik.CommonInstaller.Application.DataModel;

    public class ControlPanelProductViewModel : ProductViewModel
    {
        private const string InstallationBlockingInfo = "Select at least one product";

        private bool hasInstallationBlockingIssues;

        public ControlPanelProductViewModel(ProductVersion product) : base(product)
        {
            this.IsChecked = true;
        }

        public void UpdateState(bool enabled)
        {
            this.IsChecked = enabled;
            this.IsReadOnly = !enabled;
            this.hasInstallationBlockingIssues = !enabled;
            // Raised by hand because the flag is a plain field, read through
            // CheckHasInstallationBlockingIssues.
            this.RaisePropertyChanged("HasInstallationBlockingIssues");
        }

        protected override List<string> GenerateBlockingIssuesInfo()
        {
            return new List<string> { InstallationBlockingInfo };
        }

        protected override bool CheckHasInstallationBlockingIssues()
        {
            return this.hasInstallationBlockingIssues;
        }
    }
}
