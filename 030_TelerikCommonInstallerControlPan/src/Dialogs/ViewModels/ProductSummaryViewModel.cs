/*
 * Holds one product's name, version, license, group and FinishState for a summary screen. The
 * constructor computes HasVersionAndLicenseInfo once, true only when both version and license are
 * non-empty; for example, a version with a null license gives false. Later property sets don't
 * update it, and none of these auto-properties raise change notifications.
 */
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels
{
    public class ProductSummaryViewModel : ViewModelBase
    {
        public ProductSummaryViewModel(string productName, string productVersion, string productLicense, string productGroup, FinishState finishState)
        {
            this.ProductName = productName;
            this.ProductVersion = productVersion;
            this.ProductLicense = productLicense;
            this.ProductGroup = productGroup;
            this.FinishState = finishState;
            this.HasVersionAndLicenseInfo = !string.IsNullOrEmpty(this.ProductVersion) && !string.IsNullOrEmpty(this.ProductLicense);
        }

        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string ProductLicense { get; set; }
        public string ProductGroup { get; set; }

        public FinishState FinishState { get; set; }

        public bool HasVersionAndLicenseInfo { get; set; }
    }
}
