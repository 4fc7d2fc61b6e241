/*
 * Drives the web installer's product selection view model with two fixture products, one marked
 * installed and one not, and with a scripted dialog service. The first test reads each product
 * entry's state, the pending install action and the download estimate. It then unchecks the
 * product and expects the estimate to drop to zero and the next command to be disabled. The second
 * test runs the next command twice, first with Cancel and then with Proceed as the dialog's
 * answer. AnsweringDialog keeps the last message it was shown, and each overload that returns an
 * option gives back whatever Answer holds at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P024
{
    // The web installer's product selection: each product's state, the install actions and their estimates,
    // and the consent to the prerequisites before the next step.
    [Collection(ServicesStandIn.Collection)]
    public class ProductsSelectionPageTests
    {
        [Fact]
        public void AnInstalledProductIsLockedAndTheOtherIsInstalledWithItsPrerequisiteInTheEstimates()
        {
            using (var products = new InstallProducts())
            {
                var installed = products.Product("Installed", true);
                var available = products.Product("Available", false);
                var page = new ProductsSelectionPageViewModel(InstallProducts.Collection(installed, available), new AnsweringDialog(DialogOption.Cancel),
                    products.PackageEstimationRetriever, products.DiskSpaceEstimationHelper);

                // Entries are matched to the fixture products by reference, so each Single fails
                // if the selector holds no wrapper, or more than one, for that product.
                var installedProduct = page.ProductsSelector.Products.Single(p => p.Product == installed);
                var availableProduct = page.ProductsSelector.Products.Single(p => p.Product == available);
                Assert.Equal(StateIndicator.Full, installedProduct.StateIndicator);
                Assert.False(installedProduct.IsChecked);
                // The installed product shows as full, unchecked and read-only, so the user cannot
                // pick it for another action.
                Assert.True(installedProduct.IsReadOnly);
                Assert.Equal(StateIndicator.None, availableProduct.StateIndicator);
                // The product that is not installed starts out selected for install.
                Assert.True(availableProduct.ShouldInstall);

                // Only the available product yields a pending action, and the installed, unchecked
                // one adds none.
                var action = Assert.IsType<InstallAction>(page.GetPendingProductActions().Single());
                Assert.Same(available, action.Product);
                // The runtime package is counted together with the product's own package, as it is
                // on the preview page.
                Assert.Equal(InstallProducts.PackageSizeMB + InstallProducts.RuntimeSizeMB, page.DownloadEstimation);
                Assert.Equal(new[] { "Runtime", "Available" }, page.EstimationDetailsViewModel.Packages.Select(p => p.Name));

                // Unchecking the only selected product leaves no pending work, so the estimate
                // falls to 0 and the next step is disabled.
                availableProduct.IsChecked = false;

                Assert.Equal(0, page.DownloadEstimation);
                // The cast to DelegateCommand is needed to read its CanExecute property.
                Assert.False(((DelegateCommand)page.NavigateNextCommand).CanExecute);
            }
        }

        [Fact]
        public void TheNextStepWaitsForTheConsentToThePrerequisites()
        {
            using (var products = new InstallProducts())
            {
                var dialog = new AnsweringDialog(DialogOption.Cancel);
                var page = new ProductsSelectionPageViewModel(InstallProducts.Collection(products.Product("Available", false)), dialog,
                    products.PackageEstimationRetriever, products.DiskSpaceEstimationHelper);
                // navigation stays null unless the page raises Navigated, and that is how the test
                // tells whether the next step happened.
                NavigationEventArgsBase navigation = null;
                page.Navigated += (s, e) => navigation = e;

                // With Cancel as the answer, the consent prompt names the Runtime prerequisite and
                // the page does not move on.
                page.NavigateNextCommand.Execute(null);

                Assert.Contains("Runtime", dialog.Message);
                Assert.Null(navigation);

                // The same page, asked again after the answer changes to Proceed, moves on to the
                // preview step.
                dialog.Answer = DialogOption.Proceed;
                page.NavigateNextCommand.Execute(null);

                Assert.Equal(NavigationAction.Preview, ((NavigationEventArgs)navigation).Action);
            }
        }

        private sealed class AnsweringDialog : IInstallerDialogService
        {
            public AnsweringDialog(DialogOption answer)
            {
                this.Answer = answer;
            }

            public DialogOption Answer { get; set; }

            public string Message { get; private set; }

            /// <summary>
            /// An informational dialog returns nothing, so only its message is kept.
            /// </summary>
            public void ShowDialog(string title, string message)
            {
                this.Message = message;
            }

            public DialogOption ShowDialog(string title, string message, IList<DialogOption> options)
            {
                this.Message = message;
                return this.Answer;
            }

            /// <summary>
            /// The exception text and details are dropped, and the call reduces to the plain
            /// options overload, so Message and the returned Answer behave the same.
            /// </summary>
            public DialogOption ShowDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
            {
                return this.ShowDialog(title, message, options);
            }

            /// <summary>
            /// The requested dialog type is ignored, so this overload answers exactly as the plain
            /// options overload does.
            /// </summary>
            public DialogOption ShowDialog(string title, string message, IList<DialogOption> options, RequestedDialogType requestedDialogType)
            {
                return this.ShowDialog(title, message, options);
            }
        }
    }
}
