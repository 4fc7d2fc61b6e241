/*
 * Builds small product catalogues with Catalogue.Write, reads them back as control panel items and
 * checks which actions each item offers, each rendered as one kind, version and licence string so
 * that a single array assertion covers both the choice and its order. In the shown cases, products
 * named in Catalogue.Write's first argument are offered their Purchase release and the others
 * their Trial one. Every test runs inside a WindowsInstallerStandIn that is disposed at its end.
 * The second test also hands the chosen actions to ProductActionsDependencyManager to see what an
 * update conflicts with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;
using Release = Telerik.CommonInstaller.Tests.P018.Catalogue.Release;

namespace Telerik.CommonInstaller.Tests.P018
{
    // What the control panel offers for each product, as its products page reads the catalogue: the licence rules
    // (Buy for a trial, Renew for an expired purchase, a trial updated to the purchased version) and the actions on
    // installed versions, with the conflicts between chosen actions.
    [Collection(ServicesStandIn.Collection)]
    public class ProductActionsTests
    {
        /// <summary>
        /// Replace strips every "Product" and "Action" from the type name, so a type named
        /// ProductRepairAction on a 1.0.0 Free release would read "Repair 1.0.0 Free". The array
        /// keeps the order of GetProductActions, and the assertions compare that order too.
        /// </summary>
        private static string[] Offered(ControlPanelItemModel item)
        {
            return item.GetProductActions().Select(a => a.GetType().Name.Replace("Product", "").Replace("Action", "") + " " + a.Product.Version + " " + a.Product.LicenseType).ToArray();
        }

        [Fact]
        public void ANewProductIsOfferedForInstallWithBuyForATrialAndRenewForAnExpiredPurchase()
        {
            using (new WindowsInstallerStandIn())
            {
                // TRIAL is not among the held codes, OWNED has both licences of 1.0.0, and
                // EXPIRED's only later release is a 2.0.0 trial.
                Catalogue.Write(new[] { "OWNED", "EXPIRED" },
                    new Release("TRIAL", "1.0.0", "Trial", new DateTime(2024, 1, 1)),
                    new Release("OWNED", "1.0.0", "Purchase", new DateTime(2024, 1, 1)),
                    new Release("OWNED", "1.0.0", "Trial", new DateTime(2024, 1, 1)),
                    new Release("EXPIRED", "1.0.0", "Purchase", new DateTime(2024, 1, 1)),
                    new Release("EXPIRED", "2.0.0", "Trial", new DateTime(2024, 6, 1)));

                var items = Catalogue.ControlPanelItems().ToDictionary(i => i.Code);

                // Without a purchase, the trial comes with Buy, which is listed first.
                Assert.Equal(new[] { "Buy 1.0.0 Trial", "Install 1.0.0 Trial" }, Offered(items["TRIAL"]));
                // A held product sees only its Purchase release, and the 1.0.0 trial of the same
                // version is not offered.
                Assert.Equal(new[] { "Install 1.0.0 Purchase" }, Offered(items["OWNED"]));
                // The later 2.0.0 trial is not offered; the 1.0.0 purchase comes with Renew ahead
                // of Install.
                Assert.Equal(new[] { "Renew 1.0.0 Purchase", "Install 1.0.0 Purchase" }, Offered(items["EXPIRED"]));
            }
        }

        [Fact]
        public void AnInstalledVersionIsUpdatedRepairedOrUninstalledAndTheUpdateConflictsWithTheOtherActionsOnIt()
        {
            using (new WindowsInstallerStandIn())
            {
                var grid2 = new Release("GRID", "2.0.0", "Free", new DateTime(2024, 6, 1));
                // Sharing grid2's upgrade code makes 1.0.0 an earlier version of the same product,
                // so it is updated rather than installed beside it.
                var grid1 = new Release("GRID", "1.0.0", "Free", new DateTime(2024, 1, 1), upgradeCode: grid2.UpgradeCode).Installed();
                // The 3.0.0 beta shares the upgrade code but is offered as a separate install, not
                // as the update target.
                var gridBeta = new Release("GRID", "3.0.0", "Free", new DateTime(2024, 9, 1), "Beta", grid2.UpgradeCode);
                Catalogue.Write(new string[0], grid2, grid1, gridBeta);

                ControlPanelItemModel grid = Catalogue.ControlPanelItems().Single();

                Assert.Equal(new[] { "Update 2.0.0 Free", "Repair 1.0.0 Free", "Uninstall 1.0.0 Free", "Install 3.0.0 Free" }, Offered(grid));
                // Only install-type actions are kept, and the first of them is taken to be the
                // update to 2.0.0.
                var chosen = grid.GetProductActions().OfType<ProductInstallActionBase>().ToList();
                var dependencies = new ProductActionsDependencyManager(InstallationHelper.Instance);
                // Choosing the update conflicts with the repair and the uninstall of 1.0.0, in
                // that order.
                Assert.Equal(new[] { "Repair", "Uninstall" }, dependencies.GetPreviousVersionsConflictingActions(chosen[0], chosen)
                    .Select(a => a.StatusAction.ToString()));
                // Among the chosen actions, the update triggers no remove actions.
                Assert.Empty(dependencies.GetTriggeredRemoveActions(chosen[0], chosen));
            }
        }

        [Fact]
        public void AnInstalledTrialIsOnlyUpdatedToThePurchaseAndTwoInstalledVersionsAreUninstalledTogether()
        {
            using (new WindowsInstallerStandIn())
            {
                // The installed trial and the purchase of the same 5.0.0 share an upgrade code,
                // and CHARTS is a held code.
                var trial = new Release("CHARTS", "5.0.0", "Trial", new DateTime(2024, 5, 1)).Installed();
                var purchased = new Release("CHARTS", "5.0.0", "Purchase", new DateTime(2024, 5, 1), upgradeCode: trial.UpgradeCode);
                var grid2 = new Release("GRID", "2.0.0", "Free", new DateTime(2024, 6, 1)).Installed();
                var grid1 = new Release("GRID", "1.0.0", "Free", new DateTime(2024, 1, 1), upgradeCode: grid2.UpgradeCode).Installed();
                Catalogue.Write(new[] { "CHARTS" }, trial, purchased, grid2, grid1);

                var items = Catalogue.ControlPanelItems().ToDictionary(i => i.Code);

                Assert.Equal(new[] { "Update 5.0.0 Purchase" }, Offered(items["CHARTS"]));
                // Behind the offered "Update" label, the latest version's one action is the
                // trial-to-purchase update.
                Assert.IsType<ProductTrialToDevUpdateAction>(items["CHARTS"].LatestVersion.Actions.Single());
                // Two installed versions of one product collapse into a single uninstall, labelled
                // with the newer 2.0.0.
                Assert.Equal(new[] { "UninstallAll 2.0.0 Free" }, Offered(items["GRID"]));
            }
        }
    }
}
