/*
 * Builds the options dialog over a NuGet.Config in a fresh temporary folder, edits every setting,
 * saves, and checks the results. It confirms the settings repository holds the new folders and
 * flags, that a Telerik package source exists, and that the username was written into the file.
 * The test class also restores the process-wide web proxy and deletes the folder when it is
 * disposed.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.ControlPanel.UserSettings;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.NuGet.Configuration;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P015
{
    // The options dialog's view model with the settings repository and NuGet operators the main window
    // gives it; the NuGet configuration is a file of a temporary folder instead of the user's.
    [Collection(ServicesStandIn.Collection)]
    public class OptionsDialogTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "p015-options-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read when the instance is created, before saving can replace the process's proxy, so
        /// Dispose can put it back.
        /// </summary>
        private readonly IWebProxy proxy = WebRequest.DefaultWebProxy;

        public void Dispose()
        {
            // Saving sets the process's proxy from the options; the stand-in's is put back.
            WebRequest.DefaultWebProxy = this.proxy;
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void SavingStoresTheSettingsSetsUpTheNuGetSourceAndClosesTheDialog()
        {
            Directory.CreateDirectory(this.folder);
            // The file starts with no package sources, so the Telerik source checked at the end
            // can only come from saving.
            File.WriteAllText(Path.Combine(this.folder, "NuGet.Config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><packageSources /></configuration>");
            var provider = new PackageSourceProviderFactory().GetPackageSourceProvider(this.folder, "NuGet.Config");
            var repository = new PackageSourceRepository(provider);
            // The settings repository is keyed by ControlPanelServices.User, the same user the
            // other tests sign in as.
            var options = new OptionsDialogViewModel(Dispatcher.CurrentDispatcher, new ControlPanelSettingsRepository(), ControlPanelServices.User,
                new NuGetConfigurationOperator(provider, repository), new NuGetV3MigrationOperator(repository));
            var view = new View();
            // The view must be set before saving, because saving closes it.
            options.View = view;

            options.DownloadFolderBrowserViewModel.BrowsedLocation = Path.Combine(this.folder, "downloads");
            options.InstallationFolderBrowserViewModel.BrowsedLocation = Path.Combine(this.folder, "products");
            options.KeepPreviousParallelVersions = true;
            options.OfferBetaVersions = false;
            options.NuGetSettingsViewModel.SetUpNuGetFeed = true;
            options.NuGetSettingsViewModel.Username = "dev@example.test";
            options.NuGetSettingsViewModel.Password = "secret";
            options.SaveSettingsCommand.Execute(null);

            Assert.True(view.Closed);
            var saved = new ControlPanelSettingsRepository().GetCurrentSettings();
            Assert.Equal(Path.Combine(this.folder, "downloads"), saved.DownloadLocation);
            Assert.Equal(Path.Combine(this.folder, "products"), saved.InstallLocation);
            Assert.True(saved.KeepPreviousParallelVersions);
            Assert.False(saved.OfferBetaVersions);
            // A new operator over the same provider reads the file back, so the source must have
            // been written to disk, not only kept in memory.
            Assert.NotNull(new NuGetConfigurationOperator(provider, repository).GetTelerikSourceOrNull());
            // The exact XML shows the username is stored as a package source credential entry.
            Assert.Contains("<add key=\"Username\" value=\"dev@example.test\" />", File.ReadAllText(Path.Combine(this.folder, "NuGet.Config")));
        }

        private sealed class View : IView
        {
            public bool Closed { get; private set; }

            public void Close()
            {
                this.Closed = true;
            }
        }
    }
}
