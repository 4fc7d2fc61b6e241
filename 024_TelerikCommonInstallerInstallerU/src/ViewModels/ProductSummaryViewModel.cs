/*
 * Holds one product's name, group and FinishState for reporting its final result; the
 * parameterless constructor leaves all three at their defaults so they can be set afterwards.
 */
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class ProductSummaryViewModel : NavigationPageViewModel
    {
        public ProductSummaryViewModel()
        {

        }

        public ProductSummaryViewModel(string productName, string productGroup, FinishState finishState)
        {
            ProductName = productName;
            ProductGroup = productGroup;
            FinishState = finishState;
        }

        public string ProductName { get; set; }

        public string ProductGroup { get; set; }

        public FinishState FinishState { get; set; }
    }
}
