/*
 * Lets the user edit installer settings in a dialog. The constructor reads the stored UserSettings
 * from the SettingsRepository into the bool properties and three child view models, the commands
 * change them, and SaveSettings writes a new UserSettings back and closes the View. Clearing
 * cached packages runs through the DeleteCache*, OptionsDialogEnabled and Busy flags: a first
 * click asks for confirmation, and the confirmed delete of *.msi and *.exe files in the download
 * folder runs on a thread-pool thread. Its result is applied on the UI thread through the stored
 * Dispatcher. The delete button is enabled only while that folder holds matching files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels
{
    public partial class OptionsDialogViewModel : AdvancedViewModelBase
    {
        /// <summary>
        /// Each command wraps the private handler of the same name, is created once in the
        /// constructor and is exposed through the matching read-only ICommand property.
        /// </summary>
        private readonly DelegateCommand saveSettingsCommand;
        private readonly DelegateCommand closeCommand;
        private readonly DelegateCommand resetDefaultDownloadLocationCommand;
        private readonly DelegateCommand clearPackagesCashCommand;
        private readonly DelegateCommand resetProxySettingsCommand;
        private readonly DelegateCommand resetDefaultInstallationSettingsCommand;
        private readonly DelegateCommand deleteCacheButtonClickedCommand;
        private readonly DelegateCommand noButtonClickedCommand;
        private readonly DelegateCommand okButtonClickedCommand;

        /// <summary>
        /// Created here rather than passed in; all folder listing and file deletion for the package
        /// cache goes through it, both on the UI thread and during the background delete.
        /// </summary>
        private readonly IFileSystemOperator fileSystemOperator;
        /// <summary>
        /// The UI thread's dispatcher, used to apply the background delete's result to the bound
        /// properties from the thread-pool callback.
        /// </summary>
        private readonly Dispatcher mainDispatcher;
        private readonly SettingsRepository settingsRepository;

        private bool keepPreviousParallelVersions;
        private bool offerBetaVersions;
        /// <summary>
        /// Backing fields for the cache-deletion flags; together they decide whether the delete
        /// button, the confirmation prompt or the error message is showing.
        /// </summary>
        private bool deleteCacheButtonEnabled;
        private bool deleteCacheButtonVisible;
        private bool deleteCacheErrorVisible;
        private bool deleteCacheConfirmVisible;
        /// <summary>
        /// Cleared, with busy set, for the whole background delete, so settings can't be changed or
        /// saved while files are being removed.
        /// </summary>
        private bool optionsDialogEnabled;
        private bool busy;

        public OptionsDialogViewModel(Dispatcher mainDispatcher, SettingsRepository settingsRepository)
        {
            saveSettingsCommand = new DelegateCommand(SaveSettings);
            closeCommand = new DelegateCommand(CloseDialog);
            resetDefaultDownloadLocationCommand = new DelegateCommand(ResetDefaultDownloadLocation);
            resetProxySettingsCommand = new DelegateCommand(ResetProxySettings);
            resetDefaultInstallationSettingsCommand = new DelegateCommand(ResetDefaultInstallationSettings);
            deleteCacheButtonClickedCommand = new DelegateCommand(DeleteCacheButtonClicked);
            clearPackagesCashCommand = new DelegateCommand(ClearPackagesCash);
            noButtonClickedCommand = new DelegateCommand(NoButtonClicked);
            okButtonClickedCommand = new DelegateCommand(OkButtonClicked);
            this.fileSystemOperator = new FileSystemOperator();
            this.mainDispatcher = mainDispatcher;
            this.settingsRepository = settingsRepository;
            // Initial cache UI: the delete button is shown and no error is shown; whether the
            // button is enabled is decided in LoadCurrentSettings.
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheErrorVisible = false;
            this.OptionsDialogEnabled = true;
            this.ProxySettingsSectionViewModel = new ProxySettingsSectionViewModel(false);
            this.DownloadFolderBrowserViewModel = new DirectoryBrowserViewModel();
            this.InstallationFolderBrowserViewModel = new DirectoryBrowserViewModel();
            // Only the download folder is watched, because the package cache lives there; the
            // installation folder browser has no handler attached.
            this.DownloadFolderBrowserViewModel.PropertyChanged += DirectoryBrowserViewModel_BrowsedLocationPropertyChanged;
            // Runs last because it writes into the three child view models created above; it sets
            // DeleteCacheButtonEnabled itself instead of relying on the handler just attached.
            LoadCurrentSettings();
        }

        public ICommand SaveSettingsCommand
        {
            get { return this.saveSettingsCommand; }
        }

        public ICommand CloseCommand
        {
            get { return this.closeCommand; }
        }

        public ICommand ResetDefaultDownloadLocationCommand
        {
            get { return this.resetDefaultDownloadLocationCommand; }
        }

        public ICommand ResetProxySettingsCommand
        {
            get { return this.resetProxySettingsCommand; }
        }

        public ICommand ResetDefaultInstallationSettingsCommand
        {
            get { return this.resetDefaultInstallationSettingsCommand; }
        }

        public ICommand DeleteCacheButtonClickedCommand
        {
            get { return this.deleteCacheButtonClickedCommand; }
        }

        public ICommand ClearPackagesCashCommand
        {
            get { return this.clearPackagesCashCommand; }
        }

        public ICommand NoButtonClickedCommand
        {
            get { return this.noButtonClickedCommand; }
        }

        public ICommand OkButtonClickedCommand
        {
            get { return this.okButtonClickedCommand; }
        }

        /// <summary>
        /// This and the bool properties below store the new value and raise PropertyChanged only
        /// when it differs, so assigning the same value again notifies no binding.
        /// </summary>
        public bool KeepPreviousParallelVersions
        {
            get
            {
                return this.keepPreviousParallelVersions;
            }

            set
            {
                if (this.keepPreviousParallelVersions != value)
                {
                    this.keepPreviousParallelVersions = value;
                    this.RaisePropertyChanged("KeepPreviousParallelVersions");
                }
            }
        }

        public bool OfferBetaVersions
        {
            get { return this.offerBetaVersions; }
            set
            {
                if (this.offerBetaVersions != value)
                {
                    this.offerBetaVersions = value;
                    this.RaisePropertyChanged("OfferBetaVersions");
                }
            }
        }

        /// <summary>
        /// Set from CheckIsCacheFolderEmpty, set to false after a successful delete, and set by
        /// OkButtonClicked to whether the error is showing.
        /// </summary>
        public bool DeleteCacheButtonEnabled
        {
            get { return this.deleteCacheButtonEnabled; }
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
            get { return this.deleteCacheConfirmVisible; }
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
            get { return this.deleteCacheButtonVisible; }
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
            get { return this.deleteCacheErrorVisible; }
            set
            {
                if (this.deleteCacheErrorVisible != value)
                {
                    this.deleteCacheErrorVisible = value;
                    this.RaisePropertyChanged("DeleteCacheErrorVisible");
                }
            }
        }

        /// <summary>
        /// Set to false, together with Busy set to true, for the whole background delete, and
        /// restored when its result arrives on the UI thread.
        /// </summary>
        public bool OptionsDialogEnabled
        {
            get { return this.optionsDialogEnabled; }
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
            get { return this.busy; }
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
        public DirectoryBrowserViewModel DownloadFolderBrowserViewModel { get; private set; }
        public DirectoryBrowserViewModel InstallationFolderBrowserViewModel { get; private set; }


        /// <summary>
        /// Nothing is saved and the dialog stays open if any section reports ContainsErrors or
        /// TryHandleWebProxySettings returns false; otherwise the settings are saved and the View
        /// is closed.
        /// </summary>
        private void SaveSettings(object param)
        {
            if (this.DownloadFolderBrowserViewModel.ContainsErrors
                || this.InstallationFolderBrowserViewModel.ContainsErrors
                || this.ProxySettingsSectionViewModel.ContainsErrors)
            {
                return;
            }

            if (!TryHandleWebProxySettings())
            {
                return;
            }

            // Port becomes null when the text is empty or is not a whole number: "8080" gives
            // 8080, while "" or "80a" gives null.
            int parsedPort = 0;
            // ProxySettings = { ... } has no new, so it sets properties on the ProxySettings
            // object the UserSettings constructor provides; if that object were null, this would
            // throw NullReferenceException.
            var userSettings = new UserSettings()
                {
                    DownloadLocation = this.DownloadFolderBrowserViewModel.BrowsedLocation,
                    InstallLocation = this.InstallationFolderBrowserViewModel.BrowsedLocation,
                    KeepPreviousParallelVersions = this.KeepPreviousParallelVersions,
                    OfferBetaVersions = OfferBetaVersions,
                    ProxySettings =
                        {
                            UseInternetExplorerSettings = this.ProxySettingsSectionViewModel.UseIESettings,
                            Proxy = this.ProxySettingsSectionViewModel.Proxy,
                            Port =
                                !string.IsNullOrEmpty(this.ProxySettingsSectionViewModel.Port)
                                && int.TryParse(this.ProxySettingsSectionViewModel.Port, out parsedPort) ?
                                    parsedPort : (int?)null,
                            ProxyRequiresAuthentication = this.ProxySettingsSectionViewModel.ProxyAuthenticationRequired,
                            Username = this.ProxySettingsSectionViewModel.Username,
                            Password = this.ProxySettingsSectionViewModel.Password,
                        }
                };

            this.settingsRepository.Save(userSettings);
            this.View.Close();
        }

        private void CloseDialog(object param)
        {
            this.View.Close();
        }

        /// <summary>
        /// Because the cache check follows the download folder, moving it back to the default also
        /// recomputes whether the delete button is enabled.
        /// </summary>
        private void ResetDefaultDownloadLocation(object param)
        {
            var dirLocator = new DirectoryLocator();
            this.DownloadFolderBrowserViewModel.BrowsedLocation = dirLocator.GetDownloadDirectory();
            this.DeleteCacheButtonEnabled = !CheckIsCacheFolderEmpty();
        }

        private void ResetProxySettings(object param)
        {
            this.ProxySettingsSectionViewModel.Reset();
        }

        /// <summary>
        /// Restores the defaults in the dialog only: the default install folder, previous versions
        /// not kept, and betas offered. They reach the repository only if SaveSettings runs.
        /// </summary>
        private void ResetDefaultInstallationSettings(object param)
        {
            var dirLocator = new DirectoryLocator();
            this.InstallationFolderBrowserViewModel.BrowsedLocation = dirLocator.GetDefaultInstallDir();

            this.KeepPreviousParallelVersions = false;
            this.OfferBetaVersions = true;
        }

        /// <summary>
        /// First step of the cache delete: it hides the button and any earlier error and shows the
        /// confirmation, which ClearPackagesCash or NoButtonClicked then answers.
        /// </summary>
        private void DeleteCacheButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = false;
            this.DeleteCacheErrorVisible = false;
            this.DeleteCacheConfirmVisible = true;
        }

        /// <summary>
        /// The confirmed delete uses the same patterns as the emptiness check, so the files that
        /// were counted are the files that get deleted.
        /// </summary>
        private void ClearPackagesCash(object param)
        {
            TryCleanDownloadsAsync(DowloadedFilesSearchPatterns);
        }

        /// <summary>
        /// Declining hides the confirmation and shows the delete button again; no files are touched.
        /// </summary>
        private void NoButtonClicked(object param)
        {
            this.DeleteCacheConfirmVisible = false;
            this.DeleteCacheButtonVisible = true;
        }

        /// <summary>
        /// Dismisses the delete result: the button reappears, enabled only when the error flag is
        /// set, which happens after a delete that returned false.
        /// </summary>
        private void OkButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheButtonEnabled = this.deleteCacheErrorVisible;
            this.DeleteCacheErrorVisible = false;
        }

        /// <summary>
        /// Copies the stored settings into the dialog. Empty proxy, username and password strings
        /// and a null port are skipped, so the proxy section keeps the values it already held for
        /// them.
        /// </summary>
        private void LoadCurrentSettings()
        {
            var userSettings = this.settingsRepository.GetCurrentSettings();

            this.KeepPreviousParallelVersions = userSettings.KeepPreviousParallelVersions;
            this.OfferBetaVersions = userSettings.OfferBetaVersions;
            this.DownloadFolderBrowserViewModel.BrowsedLocation = userSettings.DownloadLocation;
            this.InstallationFolderBrowserViewModel.BrowsedLocation = userSettings.InstallLocation;
            // Runs after the download location is set, so it inspects the folder just loaded.
            this.DeleteCacheButtonEnabled = !CheckIsCacheFolderEmpty();

            this.ProxySettingsSectionViewModel.UseIESettings = userSettings.ProxySettings.UseInternetExplorerSettings;
            if (!string.IsNullOrEmpty(userSettings.ProxySettings.Proxy))
            {
                this.ProxySettingsSectionViewModel.Proxy = userSettings.ProxySettings.Proxy;
            }

            if (userSettings.ProxySettings.Port != null)
            {
                this.ProxySettingsSectionViewModel.Port = userSettings.ProxySettings.Port.ToString();
            }

            this.ProxySettingsSectionViewModel.ProxyAuthenticationRequired = userSettings.ProxySettings.ProxyRequiresAuthentication;
            if (!string.IsNullOrEmpty(userSettings.ProxySettings.Username))
            {
                this.ProxySettingsSectionViewModel.Username = userSettings.ProxySettings.Username;
            }

            if (!string.IsNullOrEmpty(userSettings.ProxySettings.Password))
            {
                this.ProxySettingsSectionViewModel.Password = userSettings.ProxySettings.Password;
            }
        }

        /// <summary>
        /// Lack of permission to list the folder counts as empty, so the delete button is disabled
        /// instead of the dialog failing; other exceptions propagate to the caller.
        /// </summary>
        private bool CheckIsCacheFolderEmpty()
        {
            IList<string> files;
            try
            {
                files = this.GetDownloadedFiles(DowloadedFilesSearchPatterns);
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }

            return files.Count == 0;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It returns false without deleting if the folder can't be
        /// listed. Otherwise it tries every file, and an IOException or UnauthorizedAccessException
        /// on one file makes the result false without stopping the rest. Example: with three files
        /// and the second one locked, two are deleted and the result is false.
        /// </summary>
        private bool TryCleanDownloads(string[] searchPatterns)
        {
            var success = true;
            IList<string> files;
            try
            {
                files = this.GetDownloadedFiles(searchPatterns);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            foreach (var file in files)
            {
                try
                {
                    fileSystemOperator.DeleteFile(file);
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
        /// Locks the dialog before starting (Busy set, confirmation hidden, dialog disabled), and
        /// the callback unlocks it whatever the result.
        /// </summary>
        private void TryCleanDownloadsAsync(string[] searchPatterns)
        {
            this.Busy = true;
            this.DeleteCacheConfirmVisible = false;
            this.OptionsDialogEnabled = false;

            // The string parameter is ignored; the Func signature only gives BeginInvoke a shape
            // to call, and the null passed below fills that parameter.
            Func<string, bool> deleteAction = (param) => TryCleanDownloads(searchPatterns);

            // Execute the method asynchronously
            AsyncCallback callback = result => this.mainDispatcher.Invoke((Action)(() =>
            {
                // This block runs on the UI thread through mainDispatcher.Invoke while the pool
                // thread waits; EndInvoke returns TryCleanDownloads' result and rethrows any
                // exception it did not catch.
                var deleteResult = deleteAction.EndInvoke(result);
                // On success the folder is taken as emptied, so the button returns disabled. On
                // failure the button stays hidden and the error shows until OkButtonClicked.
                if (deleteResult)
                {
                    this.DeleteCacheButtonVisible = true;
                    this.DeleteCacheButtonEnabled = false;
                }
                else
                {
                    this.DeleteCacheErrorVisible = true;
                }

                this.OptionsDialogEnabled = true;
                this.Busy = false;
            }));

            // Starts TryCleanDownloads on a thread-pool thread and returns at once; the
            // IAsyncResult is not kept, because the callback makes the EndInvoke call.
            deleteAction.BeginInvoke(null, callback, null);
        }

        /// <summary>
        /// Shared by the emptiness check and the delete, so only files matching these two patterns
        /// are counted and removed.
        /// </summary>
        private static readonly string[] DowloadedFilesSearchPatterns = new[] { "*.msi", "*.exe" };

        /// <summary>
        /// Reads the download location from the browser view model on every call. A folder that
        /// doesn't exist yields an empty list, which reads as an empty cache; otherwise the matches
        /// for each pattern are appended in pattern order.
        /// </summary>
        private IList<string> GetDownloadedFiles(string[] searchPatterns)
        {
            var downloadedFilesLocation = DownloadFolderBrowserViewModel.BrowsedLocation;
            if (!fileSystemOperator.DirectoryExists(downloadedFilesLocation))
            {
                return new string[0];
            }

            var folderFiles = new List<string>();
            foreach (var filesSearchPattern in searchPatterns)
            {
                var patternSearchfiles = fileSystemOperator.GetDirectoryFiles(downloadedFilesLocation, filesSearchPattern);
                folderFiles.AddRange(patternSearchfiles);
            }

            return folderFiles;
        }

        /// <summary>
        /// Called for every property change on the download folder browser; only a BrowsedLocation
        /// change re-runs the cache check.
        /// </summary>
        private void DirectoryBrowserViewModel_BrowsedLocationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BrowsedLocation")
            {
                this.DeleteCacheButtonEnabled = !CheckIsCacheFolderEmpty();
            }
        }
    }
}
