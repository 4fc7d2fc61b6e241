/*
 * Fills the products page from ControlPanelServices.LoadProducts and checks how the page lists,
 * filters, queues and commits. The listing includes each product's install state. The licence and
 * family filters change both the visible products and the per-licence counts. Selected install and
 * remove actions become pending actions, and the commit navigates to the preview. A per-licence
 * variant of the page queues installs for one licence only.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.ControlPanel.ViewModels;
using Telerik.CommonInstaller.DataAccess.Config;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P015
{
    // The products pages as the repository fills them (Reinitialize with the item models). Their injected
    // constructors take the WPF dispatcher, whose Invoke Mono lacks: the constructors without it are used.
    // The products have no prerequisites, so committing asks no dialog (null dialog service).
    [Collection(ServicesStandIn.Collection)]
    public class ProductsPageTests
    {
        [Fact]
        public void ListsTheProductsWithTheirStateAndNarrowsThemByLicenceAndFamily()
        {
            var page = new ProductsPageViewModel(null);
            page.Reinitialize(ControlPanelServices.LoadProducts());

            // The order follows the collection's items, and only UI Kit has a row in the installed
            // table.
            Assert.Equal(new[] { "UI Kit|INSTALLED", "Reports|NOT INSTALLED", "Grid|NOT INSTALLED" }, page.Products.Select(p => p.Title + "|" + p.Status));
            // The first filter counts all three products. The 2 and 1 match the two free products
            // and the one trial, and one filter matches none.
            Assert.Equal(new[] { 3, 0, 2, 1 }, page.LicenseTypeFilters.Select(f => f.Count));

            page.SelectedLicenseTypeFilter = page.LicenseTypeFilters.Single(f => f.License == LicenseType.Trial);
            Assert.Equal(new[] { "Reports" }, page.FilteredProducts.Select(p => p.Title));

            // Going back to the first filter removes the licence restriction, so only the family
            // filter applies next.
            page.SelectedLicenseTypeFilter = page.LicenseTypeFilters[0];
            page.SelectedProductFamilyFilter = new ProductFamilyFilter(ProductFamily.Devtools);
            Assert.Equal(new[] { "UI Kit", "Grid" }, page.FilteredProducts.Select(p => p.Title));
            // The counts follow the family filter too: Reports is Reporting family, so the
            // Devtools filter drops it and leaves only the two free products counted.
            Assert.Equal(new[] { 2, 0, 2, 0 }, page.LicenseTypeFilters.Select(f => f.Count));
        }

        [Fact]
        public void QueuesAnInstallAndAnUninstallAndCommitsThemToThePreview()
        {
            var page = new ProductsPageViewModel(null);
            page.Reinitialize(ControlPanelServices.LoadProducts());
            var navigations = new List<NavigationAction>();
            page.Navigated += (s, e) => navigations.Add(((NavigationEventArgs)e).Action);
            var uiKit = page.Products.Single(p => p.Title == "UI Kit");
            var reports = page.Products.Single(p => p.Title == "Reports");

            // Install is picked on a product that is not installed, and Remove on the installed
            // one, so each kind of pending action appears once.
            reports.Actions.Single(a => a.Action is ProductInstallAction).IsSelected = true;
            uiKit.RemoveAction.IsSelected = true;

            Assert.True(page.HasPendingActions);
            var pending = page.GetPendingActions();
            Assert.Equal(2, pending.Count);
            Assert.Contains(pending, a => a is InstallAction && a.Product.Code == "REPORTS");
            Assert.Contains(pending, a => a is UninstallAction && a.Product.Code == "UIKIT");

            ((ICommand)page.CommitCommand).Execute(null);
            // Committing raises Navigated exactly once, toward the preview.
            Assert.Equal(NavigationAction.Preview, Assert.Single(navigations));
        }

        [Fact]
        public void InstallAllOfOneLicenceQueuesTheInstallsOfThatLicenceOnly()
        {
            // The repository resolves this page (its dispatcher constructor) when the settings name its workflow.
            Assert.Equal("PerLicenseInstallMassActions", new InstallerWorkflowDetector().GetABTestWorkflow());
            var page = new ProductsPageWithPerLicenseInstallMassActionsViewModel(null, ServicesStandIn.RuntimeServiceClient);
            page.Reinitialize(ControlPanelServices.LoadProducts());

            ((ICommand)page.InstallAllTrialCommand).Execute(true);

            Assert.Equal(new[] { "REPORTS" }, page.GetPendingActions().Select(a => a.Product.Code));
            Assert.True(page.InstallAllTrialChecked);
            Assert.False(page.InstallAllFreeChecked);
            // Using the mass action also sends a metric in the background, which Arrived waits
            // for.
            Assert.NotNull(ControlPanelServices.Arrived("metrics", m => (string)m["Type"] == "PerLicenseInstallAllUsed"));
        }
    }
}
