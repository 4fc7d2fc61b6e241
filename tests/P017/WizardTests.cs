/*
 * Drives the web installer's pages through their view models, fetched from Wizard.Pages in the
 * order the controller requests them. xUnit makes a new class instance per test, so each test
 * builds a fresh Wizard and disposes it afterwards. Being in the ServicesStandIn collection keeps
 * these tests from running in parallel with others in it. Some tests write registry keys and
 * remove or reuse them; work that completes later, such as events sent through ServicesStandIn, is
 * polled with SpinWait for up to five seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess.Config;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.CommonInstaller.WebInstaller.ViewModels;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P017
{
    // The wizard's steps through their view models, in the order its NavigationController asks the page
    // repository for them (the controller itself makes WPF pages, which Mono cannot load).
    [Collection(ServicesStandIn.Collection)]
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// A field initializer, so it runs once per test instance, before the test method.
        /// </summary>
        private readonly Wizard wizard = new Wizard();

        public void Dispose()
        {
            this.wizard.Dispose();
        }

        [Fact]
        public void TheSelectedProductsAreInstalledWithTheControlPanel()
        {
            var selection = this.wizard.Pages.GetViewModel<WebInstallerProductSelectionViewModel>();
            // DemosProduct starts checked (written as selected), so checking OtherProduct leaves
            // both products selected.
            selection.ProductsSelector.Products.Single(p => p.Product.Code == Wizard.OtherProduct).IsChecked = true;

            // The order is the two products as listed in the collection, then the control panel
            // release "CP" last.
            Assert.Equal(new[] { Wizard.DemosProduct, Wizard.OtherProduct, "CP" }, selection.GetPendingProductActions().Select(a => a.Product.Code));
            // With two products selected there is no single selection, hence null.
            Assert.Null(selection.SingleSelectionProductCode);
        }

        [Fact]
        public void WithNoProductTheControlPanelIsLockedAndTheOptionsPageRefused()
        {
            var selection = this.wizard.Pages.GetViewModel<WebInstallerProductSelectionViewModel>();
            // Unchecking the only preselected product leaves nothing selected.
            selection.ProductsSelector.Products.Single(p => p.Product.Code == Wizard.DemosProduct).IsChecked = false;

            Assert.False(selection.ControlPanelViewModel.IsChecked);
            Assert.True(selection.ControlPanelViewModel.IsReadOnly);
            Assert.Equal(new[] { "Select at least one product" }, selection.ControlPanelViewModel.InstallationBlockingIssues);
            Assert.Empty(selection.GetPendingProductActions());
            // The options page is refused while no product is selected, so asking for it throws.
            Assert.Throws<InvalidOperationException>(() => this.wizard.Pages.GetViewModel<ProductsOptionsPageViewModel>());
        }

        [Fact]
        public void TheDemosSqlServerFieldListsTheLocalInstances()
        {
            // The registry's instance names, which 018's RegistryHelper reads through advapi32 (stubs/advapi32).
            const string instances = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";
            // CreateSubKey opens the key or creates it. Each value maps an instance name to its
            // instance id.
            using (var key = Registry.LocalMachine.CreateSubKey(instances))
            {
                key.SetValue("MSSQLSERVER", "MSSQL15.MSSQLSERVER");
                key.SetValue("SQLEXPRESS", "MSSQL15.SQLEXPRESS");
            }

            try
            {
                // Fetched first, in the controller's order, before the options page.
                this.wizard.Pages.GetViewModel<WebInstallerProductSelectionViewModel>();
                var options = this.wizard.Pages.GetViewModel<ProductsOptionsPageViewModel>();
                // Single holds because only DemosProduct's metadata lists demoFeatures and
                // demoDatabase.
                var sqlServer = options.DemosCustomizationViewModel.Products.Single().DemosFeatureViewModel.SqlServerFieldViewModel;

                // The default instance MSSQLSERVER appears as "(local)" and a named one as
                // "(local)\SQLEXPRESS". The list is sorted so the assertion does not depend on the
                // order the names come back in.
                Assert.Equal(new[] { "(local)", @"(local)\SQLEXPRESS" }, sqlServer.LocalInstances.OrderBy(i => i));
                // The field's preset value is the first listed instance.
                Assert.Equal(sqlServer.LocalInstances.First(), sqlServer.SqlServer);
            }
            finally
            {
                // Runs even when an assertion fails, so no other test sees these instances.
                Registry.LocalMachine.DeleteSubKeyTree(instances);
            }
        }

        [Fact]
        public void TheNuGetFeedOfferedOnTheOptionsPageIsHandedToTheSignInPage()
        {
            this.wizard.Pages.GetViewModel<WebInstallerProductSelectionViewModel>();
            var options = this.wizard.Pages.GetViewModel<ProductsOptionsPageViewModel>();
            // Offered because Wizard wrote a NuGet.Config with no package sources.
            Assert.True(options.NuGetConfigCustomizationViewModel.ShouldShowCustomization);
            Assert.Equal("Set up Telerik NuGet package source", options.NuGetConfigCustomizationViewModel.Title);

            // The page is asked for again after the change, so the second read shows whether the
            // choice reached the sign-in page.
            Assert.True(this.wizard.Pages.GetViewModel<WebInstallerLoginOnlyAuthenticationPageViewModel>().ShouldSetupNuGetFeed);
            options.NuGetConfigCustomizationViewModel.ShouldSetupNuGetFeed = false;
            Assert.False(this.wizard.Pages.GetViewModel<WebInstallerLoginOnlyAuthenticationPageViewModel>().ShouldSetupNuGetFeed);
        }

        [Fact]
        public void TheSignInPageDoesNotGoOnBeforeTheUserSignsIn()
        {
            // The NavigationController (WPF) makes the sign-in-only page when the settings disable registration.
            Assert.True(new InstallerWorkflowDetector().IsRegistrationDisabled);
            var signIn = this.wizard.Pages.GetViewModel<WebInstallerLoginOnlyAuthenticationPageViewModel>();
            var navigated = new List<NavigationEventArgsBase>();
            signIn.Navigated += (s, e) => navigated.Add(e);

            // Executed with no user signed in.
            signIn.InstallCommand.Execute(null);

            // SpinUntil returns false after 5000 ms without the hint, failing the assert instead
            // of hanging.
            Assert.True(SpinWait.SpinUntil(() => signIn.TooltipHintVisible, 5000));
            // Checked only after the hint appears, so a late navigation would have had time to be
            // recorded.
            Assert.Empty(navigated);
        }

        [Fact]
        public void ASummaryActionOpensItsLinkAndIsLogged()
        {
            // Must be registered before the command runs, since the link is opened through the
            // registry's browser entry.
            string opened = Browser();
            var summary = this.Summary(FinishState.Successful);

            ((System.Windows.Input.ICommand)summary.DocsAndSupportAction.Command).Execute(null);

            // The script runs as a separate process, so the test waits until the file exists and
            // is non-empty.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(opened) && File.ReadAllText(opened).Length > 0, 5000));
            // Trim drops the newline that echo appends.
            Assert.Equal("https://www.vendor.example/support", File.ReadAllText(opened).Trim());
            Assert.True(SpinWait.SpinUntil(() => Events().Any(e => (string)e["Type"] == "FinalAction" && (string)e["Data"]["ActionType"] == "DocsAndSupport"), 5000));
        }

        [Fact]
        public void AFailedInstallationOffersTheOfflineInstallerAndTroubleshooting()
        {
            // Same summary as above, but with a failed action.
            var summary = this.Summary(FinishState.Failed);

            // Assert.Same checks identity: on failure the main action is the offline installer
            // download itself.
            Assert.Same(summary.DownloadOfflineInstallerAction, summary.MainAction);
            Assert.True(summary.OpenTroubleshootingDialogAction.IsVisible);
            Assert.False(summary.DocsAndSupportAction.IsVisible);
        }

        [Fact]
        public void ACancelledInstallationIsLogged()
        {
            // Needs no container, since its base gets all its arguments directly.
            var progress = new CancellingProgressPage();

            progress.CancelInstallation();

            // The event must name the progress page as step 4; it is polled because events arrive
            // later.
            Assert.True(SpinWait.SpinUntil(() => Events().Any(e => (string)e["Type"] == "UserCancelation"
                && (string)e["Data"]["StepName"] == "InstallationProgressPage" && (int)e["Data"]["StepNumber"] == 4), 5000));
            // Cancelling also ends the session, so later calls see IsSessionEnded set.
            Assert.True(SessionService.Instance.IsSessionEnded);
        }

        private static IEnumerable<JObject> Events()
        {
            return ServicesStandIn.Received("events");
        }

        /// <summary>
        /// The user's default browser, as the browser service finds it in the registry: a script that writes the
        /// address it is given to a file.
        /// </summary>
        private static string Browser()
        {
            // A GUID in "N" format (32 hex digits, no hyphens) gives each call its own folder.
            string folder = Path.Combine(Path.GetTempPath(), "browser-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string opened = Path.Combine(folder, "opened.txt");
            string script = Path.Combine(folder, "browser");
            // The script writes its first argument to opened.txt; the path is single-quoted so the
            // shell takes it literally.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > '" + opened + "'\n");
            // Waits for chmod to finish, so the script is executable before any link is opened.
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            using (var choice = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
            {
                // The http UserChoice names ProgId TestBrowser, whose open command is set below.
                choice.SetValue("ProgId", "TestBrowser");
            }

            using (var command = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Classes\TestBrowser\shell\open\command"))
            {
                // A null name sets the key's default value: the script path, then "%1" for the
                // address.
                command.SetValue(null, "\"" + script + "\" \"%1\"");
            }

            return opened;
        }

        /// <summary>The summary page as the repository builds it after an installation of the demos product.</summary>
        private SummaryPageViewModel Summary(FinishState finishState)
        {
            // The instance registered in Wizard's constructor, so the product comes from the
            // loaded collection.
            var collection = this.wizard.Container.Resolve<ProductCollection>();
            // Versions are searched across all products; Single throws unless exactly one carries
            // DemosProduct's code.
            var product = collection.Products.SelectMany(p => p.Versions).Single(v => v.Code == Wizard.DemosProduct);
            var installation = new InstallationSummary();
            // One Install action for the demos product, ending in the given state, with a null
            // third argument.
            installation.Add(new ActionSummary(product, finishState, null, ActionSummary.ActionType.Install));

            var summary = new SummaryPageViewModel(installation, null, this.wizard.Container.Resolve<VisualStudioWrapper>(), collection.AdditionalInfo);
            // BuildUp injects the container's registrations into the already constructed view
            // model, which is then returned.
            return this.wizard.Container.BuildUp(summary);
        }

        /// <summary>
        /// The progress page's cancel, which its cancel button reaches after the user confirms: the page is built
        /// up with the main dispatcher, whose Invoke(Action) Mono's WindowsBase lacks, so it is called here.
        /// </summary>
        private sealed class CancellingProgressPage : InstallationProgressPageViewModel
        {
            /// <summary>
            /// Passes an empty action list, a new InstallationService and a BannerIterationInfo
            /// over an empty array.
            /// </summary>
            public CancellingProgressPage()
                : base(new List<InstallActionBase>(), new InstallationService(), new BannerIterationInfo(new string[0]), null, true)
            {
            }

            public void CancelInstallation()
            {
                // OnCancel is not public, so this subclass exposes it to the test.
                this.OnCancel();
            }
        }
    }
}
