/*
 * Backs the options dialog by loading the saved user settings into child section view models for
 * the download folder, install folder, proxy and notifications. The user can edit or reset each
 * section, and saving validates them, builds a new UserSettings, stores it through
 * SettingsRepository and closes the View. The class also runs the flow for clearing cached .msi
 * and .exe installers from the download folder: the delete button gives way to a confirmation, the
 * confirmed clean runs on a thread-pool delegate, and the result is marshalled back through the UI
 * dispatcher. The delete button is enabled only while the chosen download folder holds such files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;

using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    /// <summary>
    /// Represents the view model for the <see cref="OptionsDialog"/>
    /// </summary>
    public partial class OptionsDialogViewModel : AdvancedViewModelBase
    {
        /// <summary>
        /// Every command is created once in the constructor and handed out through a read-only
        /// ICommand property for the dialog's bindings.
        /// </summary>
        private readonly DelegateCommand saveSettingsCommand;
        private readonly DelegateCommand closeCommand;
        private readonly DelegateCommand resetDefaultDownloadLocationCommand;
        private readonly DelegateCommand clearPackagesCashCommand;
        private readonly DelegateCommand resetProxySettingsCommand;
        private readonly DelegateCommand resetDefaultInstallationSettingsCommand;
        private readonly DelegateCommand resetDefaultNotificationsSettingsCommand;
        private readonly DelegateCommand deleteCacheButtonClickedCommand;
        private readonly DelegateCommand noButtonClickedCommand;
        private readonly DelegateCommand okButtonClickedCommand;

        /// <summary>
        /// File patterns that count as cached installers. The emptiness check and the clean both
        /// use this list, so the delete button's enabled state and what actually gets deleted
        /// always agree.
        /// </summary>
        private readonly string[] DowloadedFilesSearchPatterns = new string[] { "*.msi", "*.exe" };

        /// <summary>
        /// All cache folder and file access goes through this operator, which the constructor
        /// creates before LoadCurrentSettings needs it.
        /// </summary>
        private readonly IFileSystemOperator fileSystemOperator;
        /// <summary>
        /// The dispatcher of the UI thread, used so the clean's completion updates bound properties
        /// on that thread and not on the worker thread.
        /// </summary>
        private readonly Dispatcher mainDispatcher;

        private bool keepPreviousParallelVersions;
        private bool notificationsSectionVisibility;
        private bool deleteCacheButtonEnabled;
        /// <summary>
        /// These three flags together pick which part of the cache-clearing UI shows: the delete
        /// button, the confirmation or the error. DeleteCacheButtonClicked, NoButtonClicked,
        /// OkButtonClicked and the clean's callback move between them.
        /// </summary>
        private bool deleteCacheButtonVisible;
        private bool deleteCacheErrorVisible;
        private bool deleteCacheConfirmVisible;
        private bool optionsDialogEnabled;
        private bool busy;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsDialogViewModel"/> class.
        /// </summary>
        /// <param name="mainDispatcher">The dispatcher of the main (UI) thread in which this view model will be used.</param>
        public OptionsDialogViewModel(Dispatcher mainDispatcher)
        {
            this.saveSettingsCommand = new DelegateCommand(SaveSettings);
            this.closeCommand = new DelegateCommand(CloseDialog);

            this.resetDefaultDownloadLocationCommand = new DelegateCommand(ResetDefaultDownloadLocation);
            this.resetProxySettingsCommand = new DelegateCommand(ResetProxySettings);
            this.resetDefaultInstallationSettingsCommand = new DelegateCommand(ResetDefaultInstallationSettings);
            this.resetDefaultNotificationsSettingsCommand = new DelegateCommand(ResetDefaultNotificationsSettings);

            this.deleteCacheButtonClickedCommand = new DelegateCommand(DeleteCacheButtonClicked);
            this.clearPackagesCashCommand = new DelegateCommand(ClearPackagesCash);
            this.noButtonClickedCommand = new DelegateCommand(NoButtonClicked);
            this.okButtonClickedCommand = new DelegateCommand(OkButtonClicked);

            // This must be set before LoadCurrentSettings runs, because that method scans the
            // cache folder through the operator.
            this.fileSystemOperator = new FileSystemOperator();
            this.mainDispatcher = mainDispatcher;

            // Starting state of the cache UI: the delete button shows, and neither the error nor
            // the confirmation is visible.
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheErrorVisible = false;
            this.OptionsDialogEnabled = true;

            // All section view models must exist before LoadCurrentSettings fills them.
            this.ProxySettingsSectionViewModel = new ProxySettingsSectionViewModel(false);
            this.DownloadFolderBrowserViewModel = new DirectoryBrowserViewModel();
            this.InstallationFolderBrowserViewModel = new DirectoryBrowserViewModel();

            // If building the notifications section throws, the section is hidden and
            // NotificationsSectionViewModel stays null. SaveSettings checks for that null case.
            try
            {
                this.NotificationsSectionViewModel = new NotificationsSectionViewModel();
                NotificationsSectionVisibility = this.NotificationsSectionViewModel.NotificationsSectionVisibility;
            }
            catch (Exception)
            {
                NotificationsSectionVisibility = false;
            }

            // Only the download folder browser is watched, because that is the folder the cache
            // commands scan. Browsing to a new location re-checks whether the delete button should
            // be enabled.
            this.DownloadFolderBrowserViewModel.PropertyChanged += DirectoryBrowserViewModel_BrowsedLocationPropertyChanged;

            // This call comes last so that every section and the file operator are already in
            // place.
            this.LoadCurrentSettings();
        }

        /// <summary>
        /// The command for saving the settings.
        /// </summary>
        public ICommand SaveSettingsCommand
        {
            get { return this.saveSettingsCommand; }
        }

        /// <summary>
        /// The command for closing the dialog.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return this.closeCommand; }
        }

        /// <summary>
        /// The command for resetting the default download location to its initial value.
        /// </summary>
        public ICommand ResetDefaultDownloadLocationCommand
        {
            get { return this.resetDefaultDownloadLocationCommand; }
        }

        /// <summary>
        /// The command for resetting the proxy settings to their initial values.
        /// </summary>
        public ICommand ResetProxySettingsCommand
        {
            get { return this.resetProxySettingsCommand; }
        }

        /// <summary>
        /// The command for resetting the installation settings to their default values.
        /// </summary>
        public ICommand ResetDefaultInstallationSettingsCommand
        {
            get { return this.resetDefaultInstallationSettingsCommand; }
        }

        /// <summary>
        /// The command for resetting the notifications settings to their default values.
        /// </summary>
        public ICommand ResetDefaultNotificationsSettingsCommand
        {
            get { return this.resetDefaultNotificationsSettingsCommand; }
        }

        /// <summary>
        /// The command for clearing package cash button.
        /// </summary>
        public ICommand DeleteCacheButtonClickedCommand
        {
            get { return this.deleteCacheButtonClickedCommand; }
        }

        /// <summary>
        /// The command for cleaning the downloaded packages.
        /// </summary>
        public ICommand ClearPackagesCashCommand
        {
            get { return this.clearPackagesCashCommand; }
        }

        /// <summary>
        /// The command for declining the clearing of package cash (NO button).
        /// </summary>
        public ICommand NoButtonClickedCommand
        {
            get { return this.noButtonClickedCommand; }
        }

        /// <summary>
        /// The command for clearing package cash(OK button).
        /// </summary>
        public ICommand OkButtonClickedCommand
        {
            get { return this.okButtonClickedCommand; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to keep the previous versions after an upgrade to be installed in parallel with the new one.
        /// </summary>
        public bool KeepPreviousParallelVersions
        {
            get
            {
                return this.keepPreviousParallelVersions;
            }

            set
            {
                // An unchanged value raises no notification, so loading or resetting to the same
                // value fires no event.
                if (this.keepPreviousParallelVersions == value)
                {
                    return;
                }

                this.keepPreviousParallelVersions = value;
                this.RaisePropertyChanged("KeepPreviousParallelVersions");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the 'Notifications' section.
        /// </summary>
        public bool NotificationsSectionVisibility
        {
            get
            {
                return this.notificationsSectionVisibility;
            }

            set
            {
                // Unlike the other flags, this setter raises no change notification. The
                // constructor sets it before the view binds, so the view reads the final value.
                this.notificationsSectionVisibility = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the button for clearing this package's cash is enabled.
        /// </summary>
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
                    RaisePropertyChanged("DeleteCacheButtonEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the confirmation UI (OK, NO) is visible.
        /// </summary>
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
                    RaisePropertyChanged("DeleteCacheConfirmVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the button for clearing this package's cash is visible.
        /// </summary>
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
                    RaisePropertyChanged("DeleteCacheButtonVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the error message (There was an error while cleaning...) is visible.
        /// </summary>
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
                    RaisePropertyChanged("DeleteCacheErrorVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not controls in the dialog are enabled.
        /// </summary>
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
                    RaisePropertyChanged("OptionsDialogEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not a background task is currently running.
        /// </summary>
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
                    RaisePropertyChanged("Busy");
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ProxySettingsSectionViewModel"/> for the proxy settings section.
        /// </summary>
        public ProxySettingsSectionViewModel ProxySettingsSectionViewModel { get; private set; }

        /// <summary>
        /// Gets the <see cref="DirectoryBrowserViewModel"/> for the directory browser section for download folder.
        /// </summary>
        public DirectoryBrowserViewModel DownloadFolderBrowserViewModel { get; private set; }

        /// <summary>
        /// Gets the <see cref="DirectoryBrowserViewModel"/> for the directory browser section for installation folder.
        /// </summary>
        public DirectoryBrowserViewModel InstallationFolderBrowserViewModel { get; private set; }

        /// <summary>
        /// Gets the <see cref="NotificationsSectionViewModel"/> for the notifications settings section.
        /// </summary>
        public NotificationsSectionViewModel NotificationsSectionViewModel { get; private set; }

        private void SaveSettings(object param)
        {
            // While any section reports validation errors, nothing is saved and the dialog stays
            // open.
            if (this.DownloadFolderBrowserViewModel.ContainsErrors
                || this.InstallationFolderBrowserViewModel.ContainsErrors
                || this.ProxySettingsSectionViewModel.ContainsErrors)
            {
                return;
            }

            // A false result from TryHandleWebProxySettings also keeps the dialog open without
            // saving.
            if (!TryHandleWebProxySettings())
            {
                return;
            }


            // An empty or non-numeric port is stored as null, not 0: "8080" is saved as 8080,
            // while "" or "abc" are saved as null. The local is declared out here because TryParse
            // needs an out variable.
            int port = 0;
            // ProxySettings = { ... } has no new, so it sets properties on the ProxySettings
            // object the UserSettings constructor already made.
            var savedSettings = new UserSettings
            {
                DownloadLocation = this.DownloadFolderBrowserViewModel.BrowsedLocation,
                InstallLocation = this.InstallationFolderBrowserViewModel.BrowsedLocation,
                KeepPreviousParallelVersions = this.KeepPreviousParallelVersions,
                ProxySettings =
                {
                    UseInternetExplorerSettings = this.ProxySettingsSectionViewModel.UseIESettings,
                    Proxy = this.ProxySettingsSectionViewModel.Proxy,
                    Port =
                        !string.IsNullOrEmpty(this.ProxySettingsSectionViewModel.Port)
                        && int.TryParse(this.ProxySettingsSectionViewModel.Port, out port) ? (int?)port : null,
                    ProxyRequiresAuthentication = this.ProxySettingsSectionViewModel.ProxyAuthenticationRequired,
                    Username = this.ProxySettingsSectionViewModel.Username,
                    Password = this.ProxySettingsSectionViewModel.Password
                }
            };

            // The notifications section applies its own changes, and this step is skipped when the
            // section failed to load in the constructor.
            if (this.NotificationsSectionViewModel != null)
            {
                this.NotificationsSectionViewModel.TryApplyChanges();
            }

            // The dialog closes only after Save returns.
            SettingsRepository.Save(savedSettings);
            this.View.Close();
        }

        private void CloseDialog(object param)
        {
            this.View.Close();
        }

        private void ResetDefaultDownloadLocation(object param)
        {
            var directoryLocator = new DirectoryLocator();
            // After the default folder is set, the cache is re-checked so the delete button
            // matches the folder now shown.
            this.DownloadFolderBrowserViewModel.BrowsedLocation = directoryLocator.GetDownloadDirectory();
            this.DeleteCacheButtonEnabled = !this.CheckIsCacheFolderEmpty();
        }

        private void ResetProxySettings(object param)
        {
            this.ProxySettingsSectionViewModel.Reset();
        }

        private void ResetDefaultInstallationSettings(object param)
        {
            var directoryLocator = new DirectoryLocator();

            // The parallel-versions option is reset together with the folder, since both belong to
            // the installation section.
            this.InstallationFolderBrowserViewModel.BrowsedLocation = directoryLocator.GetDefaultInstallDir();
            this.KeepPreviousParallelVersions = false;
        }

        private void ResetDefaultNotificationsSettings(object param)
        {
            this.NotificationsSectionViewModel.Reset();
        }

        private void DeleteCacheButtonClicked(object param)
        {
            // The delete button is swapped for the confirmation, and any earlier error is cleared
            // so a retry starts fresh.
            this.DeleteCacheButtonVisible = false;
            this.DeleteCacheErrorVisible = false;
            this.DeleteCacheConfirmVisible = true;
        }

        private void ClearPackagesCash(object param)
        {
            // This runs once the user confirms. The deletion itself happens off the UI thread in
            // TryCleanDownloadsAsync.
            this.TryCleanDownloadsAsync(this.DowloadedFilesSearchPatterns);
        }

        private void NoButtonClicked(object param)
        {
            // The delete button comes back with its enabled state unchanged, since nothing was
            // deleted.
            this.DeleteCacheConfirmVisible = false;
            this.DeleteCacheButtonVisible = true;
        }

        private void OkButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = true;
            // After a failed clean deleteCacheErrorVisible is true, so the button comes back
            // enabled for another try. After a successful clean it comes back disabled, because
            // the folder is then empty.
            this.DeleteCacheButtonEnabled = this.deleteCacheErrorVisible;
            this.DeleteCacheErrorVisible = false;
        }
        
        private void LoadCurrentSettings()
        {
            var currentSettings = SettingsRepository.GetCurrentSettings();

            this.KeepPreviousParallelVersions = currentSettings.KeepPreviousParallelVersions;
            this.DownloadFolderBrowserViewModel.BrowsedLocation = currentSettings.DownloadLocation;
            this.InstallationFolderBrowserViewModel.BrowsedLocation = currentSettings.InstallLocation;
            // This check runs right after the download location is set, because it scans
            // BrowsedLocation.
            this.DeleteCacheButtonEnabled = !this.CheckIsCacheFolderEmpty();

            this.ProxySettingsSectionViewModel.UseIESettings = currentSettings.ProxySettings.UseInternetExplorerSettings;

            // Proxy, port, username and password are copied only when they hold a value, so empty
            // saved values leave the section's starting values in place.
            if (!string.IsNullOrEmpty(currentSettings.ProxySettings.Proxy))
            {
                this.ProxySettingsSectionViewModel.Proxy = currentSettings.ProxySettings.Proxy;
            }

            if (currentSettings.ProxySettings.Port != null)
            {
                // The section holds the port as text, and SaveSettings parses it back into a
                // number.
                this.ProxySettingsSectionViewModel.Port = currentSettings.ProxySettings.Port.ToString();
            }

            this.ProxySettingsSectionViewModel.ProxyAuthenticationRequired = currentSettings.ProxySettings.ProxyRequiresAuthentication;

            if (!string.IsNullOrEmpty(currentSettings.ProxySettings.Username))
            {
                this.ProxySettingsSectionViewModel.Username = currentSettings.ProxySettings.Username;
            }

            if (!string.IsNullOrEmpty(currentSettings.ProxySettings.Password))
            {
                this.ProxySettingsSectionViewModel.Password = currentSettings.ProxySettings.Password;
            }
        }

        /// <summary>
        /// A folder that can't be listed for lack of access counts as empty, which disables the
        /// delete button. Other exceptions from listing reach the caller.
        /// </summary>
        private bool CheckIsCacheFolderEmpty()
        {
            try
            {
                var downloadedFiles = GetDownloadedFiles(this.DowloadedFilesSearchPatterns);
                return downloadedFiles.Count == 0;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true only when every matched file was deleted. A folder that can't be listed
        /// returns false at once. A file that fails with an IO or access error is skipped and the
        /// remaining files are still tried: with three files and one locked, two are deleted and
        /// the result is false.
        /// </summary>
        private bool TryCleanDownloads(string[] searchPatterns)
        {
            var cleaningCompleted = true;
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
                    this.fileSystemOperator.DeleteFile(file);
                }
                catch (IOException)
                {
                    cleaningCompleted = false;
                }
                catch (UnauthorizedAccessException)
                {
                    cleaningCompleted = false;
                }
            }

            return cleaningCompleted;
        }

        private void TryCleanDownloadsAsync(string[] searchPatterns)
        {
            // The dialog is marked busy and its controls are disabled before the work starts, so
            // no other command, save included, can run while files are being deleted.
            this.Busy = true;
            this.DeleteCacheConfirmVisible = false;
            this.OptionsDialogEnabled = false;

            // The clean is wrapped in a Func delegate so BeginInvoke can run it on a thread-pool
            // thread.
            Func<string, bool> deleteAction = (param) => this.TryCleanDownloads(searchPatterns);

            // The callback runs on the worker thread, so it moves to the UI dispatcher before
            // touching bound properties. EndInvoke there collects the result and rethrows any
            // exception raised by the delete.
            var callback = new AsyncCallback(result =>
            {
                this.mainDispatcher.Invoke(new Action(() =>
                {
                    var cleaningCompleted = deleteAction.EndInvoke(result);

                    // On success the delete button returns, disabled because no matching files
                    // remain. On failure the error shows instead, and the button stays hidden
                    // until OkButtonClicked.
                    if (cleaningCompleted)
                    {
                        this.DeleteCacheButtonVisible = true;
                        this.DeleteCacheButtonEnabled = false;
                    }
                    else
                    {
                        this.DeleteCacheErrorVisible = true;
                    }

                    // The dialog is re-enabled in both outcomes.
                    this.OptionsDialogEnabled = true;
                    this.Busy = false;
                }));
            });

            // BeginInvoke returns at once, so the command handler does not wait for the deletion
            // to finish.
            deleteAction.BeginInvoke(null, callback, null);
        }

        /// <summary>
        /// Gathers the matches for each pattern in order, so *.msi files come first and then *.exe
        /// files. A missing folder gives an empty array, which both callers treat as nothing
        /// cached.
        /// </summary>
        private IList<string> GetDownloadedFiles(string[] searchPatterns)
        {
            var directory = this.DownloadFolderBrowserViewModel.BrowsedLocation;
            if (!this.fileSystemOperator.DirectoryExists(directory))
            {
                return new string[0];
            }

            var result = new List<string>();
            foreach (var searchPattern in searchPatterns)
            {
                string[] downloadedFileNames = this.fileSystemOperator.GetDirectoryFiles(directory, searchPattern);
                result.AddRange(downloadedFileNames);
            }

            return result;
        }

        /// <summary>
        /// Reacts only to BrowsedLocation changes on the download folder browser, and re-checks
        /// whether the new folder holds cached installers.
        /// </summary>
        void DirectoryBrowserViewModel_BrowsedLocationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BrowsedLocation")
            {
                this.DeleteCacheButtonEnabled = !this.CheckIsCacheFolderEmpty();
            }
        }
    }
}
