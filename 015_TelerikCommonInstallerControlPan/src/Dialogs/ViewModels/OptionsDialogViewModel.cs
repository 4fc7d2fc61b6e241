/*
 * Backs the options dialog. Construction builds child view models for the download and install
 * folders, the proxy and the NuGet settings, then fills them from the settings repository. The
 * save command validates every section, applies the proxy process-wide and persists the settings
 * and privacy consent. It then configures the Telerik NuGet feed if needed and closes the view. A
 * separate cache-clearing flow steps visibility flags from the button to a confirmation, then to a
 * background delete on the thread pool whose outcome is marshalled back through the main
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Helpers;
using Telerik.NuGet.Configuration;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels
{
    public class OptionsDialogViewModel : AdvancedViewModelBase
    {
        /// <summary>
        /// Only files matching these patterns count as cached downloads. The same list drives both
        /// the empty check that enables the delete button and the actual deletion.
        /// </summary>
        private static readonly string[] DowloadedFilesSearchPatterns = { "*.msi", "*.exe" };

        private readonly DelegateCommand saveSettingsCommand;
        private readonly DelegateCommand closeCommand;
        private readonly DelegateCommand resetDefaultDownloadLocationCommand;
        private readonly DelegateCommand clearPackagesCashCommand;
        private readonly DelegateCommand resetProxySettingsCommand;
        private readonly DelegateCommand resetDefaultInstallationSettingsCommand;
        private readonly DelegateCommand deleteCacheButtonClickedCommand;
        private readonly DelegateCommand noButtonClickedCommand;
        private readonly DelegateCommand okButtonClickedCommand;
        private readonly IFileSystemOperator fileSystemOperator;
        /// <summary>
        /// Dispatcher of the UI thread; the background delete callback uses it to update bound
        /// properties.
        /// </summary>
        private readonly Dispatcher mainDispatcher;
        private readonly ISettingsRepository settingsRepository;
        /// <summary>
        /// When this is null or empty the privacy section stays hidden, and consent is neither read
        /// nor saved.
        /// </summary>
        private readonly string currentUserEmail;
        private readonly INuGetConfigurationOperator nuGetConfigurationOperator;
        private readonly INuGetConfigMigrationOperator nuGetConfigMigrationOperator;
        
        private bool keepPreviousParallelVersions;
        private bool offerBetaVersions;
        private bool privacyAgreementConsentProvided;
        private bool deleteCacheButtonEnabled;
        private bool deleteCacheButtonVisible;
        private bool deleteCacheErrorVisible;
        private bool deleteCacheConfirmVisible;
        private bool optionsDialogEnabled;
        private bool busy;

        /// <summary>
        /// Convenience constructor that resolves both NuGet operators from the shared Unity
        /// container.
        /// </summary>
        public OptionsDialogViewModel(
            Dispatcher mainDispatcher,
            ISettingsRepository settingsRepository,
            string currentUserEmail)
            : this(
                  mainDispatcher,
                  settingsRepository,
                  currentUserEmail,
                  DependenciesContainer.Instance.Resolve<INuGetConfigurationOperator>(),
                  DependenciesContainer.Instance.Resolve<INuGetConfigMigrationOperator>())
        {
        }

        public OptionsDialogViewModel(
            Dispatcher mainDispatcher,
            ISettingsRepository settingsRepository,
            string currentUserEmail,
            INuGetConfigurationOperator nuGetConfigurationOperator,
            INuGetConfigMigrationOperator nuGetConfigMigrationOperator)
        {
            this.saveSettingsCommand = new DelegateCommand(this.SaveSettings);
            this.closeCommand = new DelegateCommand(this.CloseDialog);
            this.resetDefaultDownloadLocationCommand = new DelegateCommand(this.ResetDefaultDownloadLocation);
            this.resetProxySettingsCommand = new DelegateCommand(this.ResetProxySettings);
            this.resetDefaultInstallationSettingsCommand = new DelegateCommand(this.ResetDefaultInstallationSettings);
            this.deleteCacheButtonClickedCommand = new DelegateCommand(this.DeleteCacheButtonClicked);
            this.clearPackagesCashCommand = new DelegateCommand(this.ClearPackagesCash);
            this.noButtonClickedCommand = new DelegateCommand(this.NoButtonClicked);
            this.okButtonClickedCommand = new DelegateCommand(this.OkButtonClicked);
            // Must exist before LoadCurrentSettings runs, because the cache-folder check lists
            // files through it.
            this.fileSystemOperator = new FileSystemOperator();
            this.mainDispatcher = mainDispatcher;
            this.settingsRepository = settingsRepository;
            this.currentUserEmail = currentUserEmail;

            // Initial cache UI state: the delete button shown, with no error or confirmation.
            // Whether the button is enabled is decided once the download folder is loaded.
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheErrorVisible = false;
            this.OptionsDialogEnabled = true;
            this.ProxySettingsSectionViewModel = new ProxySettingsSectionViewModel(false);
            // The NuGet operator has to be assigned before CreateNuGetSettingsViewModel runs,
            // since that method reads the config through it.
            this.nuGetConfigurationOperator = nuGetConfigurationOperator;
            this.nuGetConfigMigrationOperator = nuGetConfigMigrationOperator;
            this.NuGetSettingsViewModel = CreateNuGetSettingsViewModel();
            this.DownloadFolderBrowserViewModel = new DirectoryBrowserViewModel();
            this.InstallationFolderBrowserViewModel = new DirectoryBrowserViewModel();
            this.NuGetSettingsViewModel.RequestFeedDeleted += this.NuGetSettingsViewModel_RequestFeedDeleted;
            // Subscribed before loading, so a BrowsedLocation change notification raised while
            // stored settings are applied also re-evaluates the cache. The explicit check in
            // LoadCurrentSettings covers it either way.
            this.DownloadFolderBrowserViewModel.PropertyChanged += this.DirectoryBrowserViewModel_BrowsedLocationPropertyChanged;

            this.LoadCurrentSettings();
        }

        public ICommand SaveSettingsCommand
        {
            get
            {
                return this.saveSettingsCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
        }

        public ICommand ResetDefaultDownloadLocationCommand
        {
            get
            {
                return this.resetDefaultDownloadLocationCommand;
            }
        }

        public ICommand ResetProxySettingsCommand
        {
            get
            {
                return this.resetProxySettingsCommand;
            }
        }

        public ICommand ResetDefaultInstallationSettingsCommand
        {
            get
            {
                return this.resetDefaultInstallationSettingsCommand;
            }
        }

        public ICommand DeleteCacheButtonClickedCommand
        {
            get
            {
                return this.deleteCacheButtonClickedCommand;
            }
        }

        public ICommand ClearPackagesCashCommand
        {
            get
            {
                return this.clearPackagesCashCommand;
            }
        }

        public ICommand NoButtonClickedCommand
        {
            get
            {
                return this.noButtonClickedCommand;
            }
        }

        public ICommand OkButtonClickedCommand
        {
            get
            {
                return this.okButtonClickedCommand;
            }
        }

        public bool KeepPreviousParallelVersions
        {
            get
            {
                return this.keepPreviousParallelVersions;
            }

            set
            {
                // This setter and those below raise PropertyChanged only on an actual change, so
                // reassigning the same value during loading or reset triggers no refresh.
                if (this.keepPreviousParallelVersions == value)
                {
                    return;
                }

                this.keepPreviousParallelVersions = value;
                this.RaisePropertyChanged("KeepPreviousParallelVersions");
            }
        }

        public bool OfferBetaVersions
        {
            get
            {
                return this.offerBetaVersions;
            }

            set
            {
                if (this.offerBetaVersions != value)
                {
                    this.offerBetaVersions = value;
                    this.RaisePropertyChanged("OfferBetaVersions");
                }
            }
        }

        public bool PrivacyAgreementConsentProvided
        {
            get
            {
                return this.privacyAgreementConsentProvided;
            }

            set
            {
                if (this.privacyAgreementConsentProvided == value)
                {
                    return;
                }

                this.privacyAgreementConsentProvided = value;
                this.RaisePropertyChanged("PrivacyAgreementConsentProvided");
            }
        }

        /// <summary>
        /// Recomputed on each read, and each read queries the repository. It is true only when a
        /// user email is known and that user already has a consent setting stored.
        /// </summary>
        public bool PrivacySectionVisible
        {
            get
            {
                return !string.IsNullOrEmpty(this.currentUserEmail) &&
                    this.settingsRepository.CheckPrivacyAgreementConsentSettingSaved(this.currentUserEmail);
            }
        }

        public bool DeleteCacheButtonEnabled
        {
            get
            {
                return this.deleteCacheButtonEnabled;
            }

            set
            {
                if (this.deleteCacheButtonEnabled != value)
                {
                    this.deleteCacheButtonEnabled = value;
                    this.RaisePropertyChanged("DeleteCacheButtonEnabled");
                }
            }
        }

        public bool DeleteCacheConfirmVisible
        {
            get
            {
                return this.deleteCacheConfirmVisible;
            }

            set
            {
                if (this.deleteCacheConfirmVisible != value)
                {
                    this.deleteCacheConfirmVisible = value;
                    this.RaisePropertyChanged("DeleteCacheConfirmVisible");
                }
            }
        }

        public bool DeleteCacheButtonVisible
        {
            get
            {
                return this.deleteCacheButtonVisible;
            }

            set
            {
                if (this.deleteCacheButtonVisible != value)
                {
                    this.deleteCacheButtonVisible = value;
                    this.RaisePropertyChanged("DeleteCacheButtonVisible");
                }
            }
        }

        public bool DeleteCacheErrorVisible
        {
            get
            {
                return this.deleteCacheErrorVisible;
            }

            set
            {
                if (this.deleteCacheErrorVisible != value)
                {
                    this.deleteCacheErrorVisible = value;
                    this.RaisePropertyChanged("DeleteCacheErrorVisible");
                }
            }
        }

        public bool OptionsDialogEnabled
        {
            get
            {
                return this.optionsDialogEnabled;
            }

            set
            {
                if (this.optionsDialogEnabled != value)
                {
                    this.optionsDialogEnabled = value;
                    this.RaisePropertyChanged("OptionsDialogEnabled");
                }
            }
        }

        public bool Busy
        {
            get
            {
                return this.busy;
            }

            set
            {
                if (this.busy != value)
                {
                    this.busy = value;
                    this.RaisePropertyChanged("Busy");
                }
            }
        }

        public ProxySettingsSectionViewModel ProxySettingsSectionViewModel { get; private set; }

        public NuGetSettingsViewModel NuGetSettingsViewModel { get; private set; }

        public DirectoryBrowserViewModel DownloadFolderBrowserViewModel { get; private set; }

        public DirectoryBrowserViewModel InstallationFolderBrowserViewModel { get; private set; }

        /// <summary>
        /// Returns without saving and leaves the dialog open if any section reports errors or the
        /// proxy cannot be applied.
        /// </summary>
        private void SaveSettings(object param)
        {
            if (this.DownloadFolderBrowserViewModel.ContainsErrors ||
                this.InstallationFolderBrowserViewModel.ContainsErrors ||
                this.ProxySettingsSectionViewModel.ContainsErrors ||
                this.NuGetSettingsViewModel.ContainsErrors)
            {
                return;
            }

            // Runs before the settings object is built. On success it has already replaced the
            // process-wide default WebRequest proxy, even though persisting comes afterwards.
            if (!this.TryHandleWebProxySettings())
            {
                return;
            }

            // Needed as the out target. The conditional below turns the port text into a nullable
            // int: "8080" becomes 8080, while "" or "abc" becomes null.
            int parsedPort = 0;

            var settings = new Application.UserSettings.UserSettings
            {
                DownloadLocation = this.DownloadFolderBrowserViewModel.BrowsedLocation,
                InstallLocation = this.InstallationFolderBrowserViewModel.BrowsedLocation,
                KeepPreviousParallelVersions = this.KeepPreviousParallelVersions,
                OfferBetaVersions = this.OfferBetaVersions,
                ProxySettings =
                {
                    UseInternetExplorerSettings = this.ProxySettingsSectionViewModel.UseIESettings,
                    Proxy = this.ProxySettingsSectionViewModel.Proxy,
                    Port = (!string.IsNullOrEmpty(this.ProxySettingsSectionViewModel.Port) &&
                            int.TryParse(this.ProxySettingsSectionViewModel.Port, out parsedPort)) ?
                               (int?)parsedPort : null,
                    ProxyRequiresAuthentication = this.ProxySettingsSectionViewModel.ProxyAuthenticationRequired,
                    Username = this.ProxySettingsSectionViewModel.Username,
                    Password = this.ProxySettingsSectionViewModel.Password
                }
            };

            this.settingsRepository.Save(settings);

            if (this.PrivacySectionVisible)
            {
                this.settingsRepository.SavePrivacyAgreementConsentSetting(
                    this.currentUserEmail,
                    this.PrivacyAgreementConsentProvided);
            }

            // The feed is set up only when the NuGet section asks for it and shows credential
            // fields. Failures there are reported and swallowed, so the dialog still closes.
            if (this.NuGetSettingsViewModel.CheckShouldSetUpTelerikNuGetFeed() && this.NuGetSettingsViewModel.CredentialsVisible)
            {
                SetUpTelerikNuGetFeed(this.NuGetSettingsViewModel.Username, this.NuGetSettingsViewModel.Password);
            }

            this.View.Close();
        }

        /// <summary>
        /// Backs up an existing NuGet config first, then adds the Telerik source only when it is
        /// missing, so no duplicate is created. It then stores the given credentials on that source
        /// and removes legacy Telerik sources. An exception at any step skips the rest and is only
        /// reported.
        /// </summary>
        private void SetUpTelerikNuGetFeed(string username, string secret)
        {
            try
            {
                if (this.nuGetConfigurationOperator.IsNuGetConfigFileAvailable)
                {
                    this.nuGetConfigurationOperator.BackupConfigFile();
                }

                if (!this.nuGetConfigurationOperator.CheckIsTelerikSourceAvailble())
                {
                    this.nuGetConfigurationOperator.AddTelerikSource();
                }

                this.nuGetConfigurationOperator.SetTelerikSourceCredentails(username, secret);
                this.nuGetConfigMigrationOperator.DeleteAllLegacyTelerikSources();
            }
            catch (Exception e)
            {
                ReportNuGetConfigurationError(e);
            }
        }

        /// <summary>
        /// Handles the NuGet section's delete request. It backs up the config, removes the Telerik
        /// sources including legacy ones, and records that feed setup should not be done. A failure
        /// part way leaves the later steps, including that setting, undone and is only reported.
        /// </summary>
        private void DeleteTelerikNuGetFeeds()
        {
            try
            {
                this.nuGetConfigurationOperator.BackupConfigFile();
                this.nuGetConfigurationOperator.RemoveTelerikPackageSources();
                this.nuGetConfigMigrationOperator.DeleteAllLegacyTelerikSources();
                this.settingsRepository.SaveShouldSetupNuGetFeedSetting(false);
            }
            catch (Exception e)
            {
                ReportNuGetConfigurationError(e);
            }
        }

        /// <summary>
        /// Starts an asynchronous metric report under a fixed category name without waiting for it,
        /// so callers continue at once.
        /// </summary>
        private void ReportNuGetConfigurationError(Exception e)
        {
            var metricsReporter = new HandledErrorMetricsReporter();
            metricsReporter.ReportAsync(e, "NuGetConfigurationOperatorError");
        }

        private void CloseDialog(object param)
        {
            this.View.Close();
        }

        private void ResetDefaultDownloadLocation(object param)
        {
            // Re-evaluates the delete button for the new folder straight away, independent of the
            // change handler.
            this.DownloadFolderBrowserViewModel.BrowsedLocation = new DirectoryLocator().GetDownloadDirectory();
            this.DeleteCacheButtonEnabled = !this.CheckIsCacheFolderEmpty();
        }

        private void ResetProxySettings(object param)
        {
            this.ProxySettingsSectionViewModel.Reset();
        }

        /// <summary>
        /// These defaults only change the dialog state; they are persisted only if the user then
        /// saves.
        /// </summary>
        private void ResetDefaultInstallationSettings(object param)
        {
            this.InstallationFolderBrowserViewModel.BrowsedLocation = new DirectoryLocator().GetDefaultInstallDir();
            this.KeepPreviousParallelVersions = false;
            this.OfferBetaVersions = true;
        }

        /// <summary>
        /// First step of cache clearing: swaps the delete button for the confirmation prompt and
        /// hides any error left from an earlier attempt.
        /// </summary>
        private void DeleteCacheButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = false;
            this.DeleteCacheErrorVisible = false;
            this.DeleteCacheConfirmVisible = true;
        }

        /// <summary>
        /// Confirmation accepted: starts the background deletion, which hides the prompt itself.
        /// </summary>
        private void ClearPackagesCash(object param)
        {
            this.TryCleanDownloadsAsync(DowloadedFilesSearchPatterns);
        }

        /// <summary>
        /// Confirmation declined: returns to the plain delete button and leaves its enabled state
        /// unchanged.
        /// </summary>
        private void NoButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheConfirmVisible = false;
        }

        /// <summary>
        /// Acknowledges the message after a deletion attempt. The error field is read before it is
        /// cleared. If the error was showing, files may remain, so the button stays enabled;
        /// otherwise it becomes disabled.
        /// </summary>
        private void OkButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheButtonEnabled = this.deleteCacheErrorVisible;
            this.DeleteCacheErrorVisible = false;
        }

        /// <summary>
        /// Copies stored settings into the dialog. Proxy text fields are assigned only when the
        /// stored value is non-empty, so the proxy section otherwise keeps its own initial values.
        /// A stored port of 8080 is turned back into the text "8080".
        /// </summary>
        private void LoadCurrentSettings()
        {
            Application.UserSettings.UserSettings settings = this.settingsRepository.GetCurrentSettings();
            this.KeepPreviousParallelVersions = settings.KeepPreviousParallelVersions;
            this.OfferBetaVersions = settings.OfferBetaVersions;
            this.DownloadFolderBrowserViewModel.BrowsedLocation = settings.DownloadLocation;
            this.InstallationFolderBrowserViewModel.BrowsedLocation = settings.InstallLocation;
            // Depends on the download location assigned just above, since the check lists that
            // folder.
            this.DeleteCacheButtonEnabled = !this.CheckIsCacheFolderEmpty();
            this.ProxySettingsSectionViewModel.UseIESettings = settings.ProxySettings.UseInternetExplorerSettings;
            if (!string.IsNullOrEmpty(settings.ProxySettings.Proxy))
            {
                this.ProxySettingsSectionViewModel.Proxy = settings.ProxySettings.Proxy;
            }
            
            if (settings.ProxySettings.Port.HasValue)
            {
                this.ProxySettingsSectionViewModel.Port = settings.ProxySettings.Port.ToString();
            }

            this.ProxySettingsSectionViewModel.ProxyAuthenticationRequired = settings.ProxySettings.ProxyRequiresAuthentication;

            if (!string.IsNullOrEmpty(settings.ProxySettings.Username))
            {
                this.ProxySettingsSectionViewModel.Username = settings.ProxySettings.Username;
            }

            if (!string.IsNullOrEmpty(settings.ProxySettings.Password))
            {
                this.ProxySettingsSectionViewModel.Password = settings.ProxySettings.Password;
            }

            // Consent is read only for a user who already has it saved; otherwise the flag keeps
            // its initial false.
            if (this.PrivacySectionVisible)
            {
                this.PrivacyAgreementConsentProvided =
                    this.settingsRepository.GetPrivacyAgreementConsentSetting(this.currentUserEmail);
            }
        }

        /// <summary>
        /// Validates the proxy section and installs the resulting proxy as
        /// WebRequest.DefaultWebProxy for the whole process. With the IE option it uses the system
        /// proxy. Otherwise it asks the section for a WebProxy, and if none can be built it returns
        /// false and leaves the current default untouched.
        /// </summary>
        private bool TryHandleWebProxySettings()
        {
            this.ProxySettingsSectionViewModel.ForceValidation();

            if (this.ProxySettingsSectionViewModel.ContainsErrors)
            {
                return false;
            }

            if (this.ProxySettingsSectionViewModel.UseIESettings)
            {
                WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                return true;
            }

            WebProxy webProxy;
            bool success = this.ProxySettingsSectionViewModel.TryCreateWebProxy(out webProxy);
            if (!success)
            {
                return false;
            }

            WebRequest.DefaultWebProxy = webProxy;
            return true;
        }

        /// <summary>
        /// Access denied while listing the folder counts as empty, which disables the delete
        /// button. Other exceptions propagate to the caller.
        /// </summary>
        private bool CheckIsCacheFolderEmpty()
        {
            IList<string> downloadedFiles;
            try
            {
                downloadedFiles = this.GetDownloadedFiles(DowloadedFilesSearchPatterns);
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }

            return downloadedFiles.Count == 0;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Denied access to the listing fails the whole attempt. A
        /// single file that cannot be deleted only marks failure and the loop goes on: with three
        /// files where the second is locked, the first and third are removed and the result is
        /// false.
        /// </summary>
        private bool TryCleanDownloads(string[] searchPatterns)
        {
            bool success = true;

            IList<string> downloadedFiles;
            try
            {
                downloadedFiles = this.GetDownloadedFiles(searchPatterns);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            foreach (string file in downloadedFiles)
            {
                try
                {
                    this.fileSystemOperator.DeleteFile(file);
                }
                catch (IOException)
                {
                    success = false;
                }
                catch (UnauthorizedAccessException)
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Locks the dialog and shows the busy state before starting, so the user cannot change the
        /// folder or retry while files are being deleted.
        /// </summary>
        private void TryCleanDownloadsAsync(string[] searchPatterns)
        {
            this.Busy = true;
            this.DeleteCacheConfirmVisible = false;
            this.OptionsDialogEnabled = false;

            // Wraps the synchronous cleanup in a delegate so BeginInvoke can run it on the thread
            // pool; the string argument is ignored and passed as null.
            Func<string, bool> deleteAction = param => this.TryCleanDownloads(searchPatterns);

            // The callback runs on the worker thread, so every bound property change is marshalled
            // to the main dispatcher. EndInvoke returns the cleanup result and would rethrow an
            // exception raised during it.
            AsyncCallback callback = result =>
            {
                this.mainDispatcher.Invoke(new Action(() =>
                {
                    if (deleteAction.EndInvoke(result))
                    {
                        // On success nothing is left to delete, so the button comes back disabled.
                        // On failure the button stays hidden behind the error until OK is pressed.
                        this.DeleteCacheButtonVisible = true;
                        this.DeleteCacheButtonEnabled = false;
                    }
                    else
                    {
                        this.DeleteCacheErrorVisible = true;
                    }

                    // Unlocking happens on both the success and the failure path.
                    this.OptionsDialogEnabled = true;
                    this.Busy = false;
                }));
            };

            deleteAction.BeginInvoke(null, callback, null);
        }

        /// <summary>
        /// Collects the matches of each pattern, appended in pattern order. A folder that does not
        /// exist yields an empty list rather than an exception.
        /// </summary>
        private IList<string> GetDownloadedFiles(string[] searchPatterns)
        {
            string folder = this.DownloadFolderBrowserViewModel.BrowsedLocation;
            if (!this.fileSystemOperator.DirectoryExists(folder))
            {
                return new string[0];
            }

            var resultFiles = new List<string>();
            foreach (var searchPattern in searchPatterns)
            {
                var files = this.fileSystemOperator.GetDirectoryFiles(
                    folder,
                    searchPattern);
                resultFiles.AddRange(files);
            }

            return resultFiles;
        }

        /// <summary>
        /// Only location changes matter; other property notifications from the folder browser are
        /// ignored.
        /// </summary>
        private void DirectoryBrowserViewModel_BrowsedLocationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BrowsedLocation")
            {
                this.DeleteCacheButtonEnabled= !this.CheckIsCacheFolderEmpty();
            }
        }

        private void NuGetSettingsViewModel_RequestFeedDeleted(object sender, EventArgs e)
        {
            DeleteTelerikNuGetFeeds();
        }

        /// <summary>
        /// Picks the NuGet section's initial state from four cases: no config file, a Telerik
        /// source with a username, a source without one, or no source. A stored username is shown
        /// with a fixed mask string instead of the real password. Any exception is reported, and
        /// the section then falls back to the same state as a missing config file.
        /// </summary>
        private NuGetSettingsViewModel CreateNuGetSettingsViewModel()
        {
            try
            {
                if (!this.nuGetConfigurationOperator.IsNuGetConfigFileAvailable)
                {
                    return new NuGetSettingsViewModel(string.Empty, string.Empty, false, true);
                }

                var telerikSource = this.nuGetConfigurationOperator.GetTelerikSourceOrNull();
                if (telerikSource != null && telerikSource.Credentials != null && !string.IsNullOrEmpty(telerikSource.Credentials.Username))
                {
                    return new NuGetSettingsViewModel(telerikSource.Credentials.Username, "**********", true, false);
                }

                if (telerikSource != null)
                {
                    return new NuGetSettingsViewModel(string.Empty, string.Empty, true, false);
                }

                return new NuGetSettingsViewModel(string.Empty, string.Empty, false, false);
            }
            catch (Exception e)
            {
                ReportNuGetConfigurationError(e);
                return new NuGetSettingsViewModel(string.Empty, string.Empty, false, true);
            }
        }
    }
}
