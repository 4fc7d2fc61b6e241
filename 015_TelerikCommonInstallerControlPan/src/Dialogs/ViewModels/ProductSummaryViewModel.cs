/*
 * Holds the display data for one product row in the installation summary: name, version, license,
 * group and how its run finished.
 */
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels
{
    public class ProductSummaryViewModel : ViewModelBase
    {
        public ProductSummaryViewModel(
            string productName, 
            string productVersion, 
            string productLicense, 
            string productGroup, 
            FinishState finishState)
        {
            this.ProductName = productName;
            this.ProductVersion = productVersion;
            this.ProductLicense = productLicense;
            this.ProductGroup = productGroup;
            this.FinishState = finishState;
            // Computed only here, so later assignments to ProductVersion or ProductLicense do not
            // update it. For example, version "2.1" with license "" gives false, while both
            // non-empty gives true.
            this.HasVersionAndLicenseInfo = !string.IsNullOrEmpty(this.ProductVersion) && !string.IsNullOrEmpty(this.ProductLicense);
        }

        public string ProductName
        {
            get;
            set;
        }

        public string ProductVersion
        {
            get;
            set;
        }

        public string ProductLicense
        {
            get;
            set;
        }

        public string ProductGroup
        {
            get;
            set;
        }

        public FinishState FinishState
        {
            get;
            set;
        }

        public bool HasVersionAndLicenseInfo
        {
            get;
            set;
        }
    }
}
