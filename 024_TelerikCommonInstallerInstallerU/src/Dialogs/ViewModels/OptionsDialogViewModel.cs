/*
 * Backs an options dialog that loads the saved user settings into child view models for the
 * download folder, install folder, proxy and notifications. The user can edit or reset each
 * section. On save, the code validates, applies the proxy to WebRequest.DefaultWebProxy, persists
 * a freshly built UserSettings and closes the view. It also drives a delete-cache flow: a button
 * asks for confirmation, then *.msi and *.exe files in the browsed download folder are deleted on
 * a background delegate. The result is marshalled back through the dispatcher passed to the
 * constructor, where it toggles the visibility flags. Whether the delete button is enabled follows
 * whether that folder currently holds matching files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class OptionsDialogViewModel : AdvancedViewModelBase
    {
        /// <summary>
        /// Each command wraps one private handler below and is exposed through a read-only ICommand
        /// property for binding.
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
        /// Shared by the emptiness check and the deletion, so the delete button's enabled state and
        /// the files actually removed are judged by the same patterns.
        /// </summary>
        private readonly string[] DowloadedFilesSearchPatterns = new string[] { "*.msi", "*.exe" };
        private readonly IFileSystemOperator fileSystemOperator = new FileSystemOperator();
        /// <summary>
        /// Needed because the deletion completion callback runs on a worker thread, and the bound
        /// flags must be changed on the thread that owns the view.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher mainDispatcher;

        private bool keepPreviousParallelVersions;
        private bool notificationsSectionVisibility;
        /// <summary>
        /// Together these four flags select which part of the cache area is shown: the delete
        /// button, the confirmation or the error message.
        /// </summary>
        private bool deleteCacheButtonEnabled;
        private bool deleteCacheButtonVisible;
        private bool deleteCacheErrorVisible;
        private bool deleteCacheConfirmVisible;
        private bool optionsDialogEnabled;
        private bool busy = false;

        /// <summary>
        /// The commands and flags are set up before the child view models, and LoadCurrentSettings
        /// runs last so the section view models already exist when saved values are pushed into
        /// them.
        /// </summary>
        public OptionsDialogViewModel(System.Windows.Threading.Dispatcher mainDispatcher)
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

            this.mainDispatcher = mainDispatcher;
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheErrorVisible = false;
            this.OptionsDialogEnabled = true;

            this.ProxySettingsSectionViewModel = new ProxySettingsSectionViewModel(false);
            this.DownloadFolderBrowserViewModel = new DirectoryBrowserViewModel();
            this.InstallationFolderBrowserViewModel = new DirectoryBrowserViewModel();
            // If the notifications view model cannot be constructed, the exception is swallowed,
            // the property stays null and the section is hidden; SaveSettings checks for that
            // null.
            try
            {
                this.NotificationsSectionViewModel = new NotificationsSectionViewModel();
                this.NotificationsSectionVisibility = this.NotificationsSectionViewModel.NotificationsSectionVisibility;
            }
            catch (Exception)
            {
                this.NotificationsSectionVisibility = false;
            }
            // Only the download browser is watched because the cache being counted and deleted
            // lives in the download folder.
            this.DownloadFolderBrowserViewModel.PropertyChanged += this.DirectoryBrowserViewModel_BrowsedLocationPropertyChanged;

            this.LoadCurrentSettings();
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

        public ICommand ResetDefaultNotificationsSettingsCommand
        {
            get { return this.resetDefaultNotificationsSettingsCommand; }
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

        public bool KeepPreviousParallelVersions
        {
            get
            {
                return this.keepPreviousParallelVersions;
            }

            set
            {
                if (this.keepPreviousParallelVersions == value)
                {
                    return;
                }

                this.keepPreviousParallelVersions = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Filled once in the constructor from the notifications view model, or false when that
        /// view model failed to build.
        /// </summary>
        public bool NotificationsSectionVisibility
        {
            get
            {
                return this.notificationsSectionVisibility;
            }

            set
            {
                this.notificationsSectionVisibility = value;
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
                    this.RaisePropertyChanged();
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
                    this.RaisePropertyChanged();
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
                    this.RaisePropertyChanged();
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
                    this.RaisePropertyChanged();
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
                    this.RaisePropertyChanged();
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
                    this.RaisePropertyChanged();
                }
            }
        }

        public ProxySettingsSectionViewModel ProxySettingsSectionViewModel { get; private set; }

        public DirectoryBrowserViewModel DownloadFolderBrowserViewModel { get; private set; }

        public DirectoryBrowserViewModel InstallationFolderBrowserViewModel { get; private set; }

        public NotificationsSectionViewModel NotificationsSectionViewModel { get; private set; }

        /// <summary>
        /// Returns without closing the dialog if any section reports errors or the proxy cannot be
        /// applied, so the user can correct the input. Otherwise it builds a new UserSettings from
        /// the current fields, saves it and closes the view.
        /// </summary>
        private void SaveSettings(object param)
        {
            if (this.DownloadFolderBrowserViewModel.ContainsErrors ||
                this.InstallationFolderBrowserViewModel.ContainsErrors ||
                this.ProxySettingsSectionViewModel.ContainsErrors)
            {
                return;
            }

            // This forces proxy validation and sets the process-wide default proxy before anything
            // is persisted.
            if (!this.TryHandleWebProxySettings())
            {
                return;
            }

            int parsedPortForIeProxy = 0;
            UserSettings settings = new UserSettings();
            settings.DownloadLocation = this.DownloadFolderBrowserViewModel.BrowsedLocation;
            settings.InstallLocation = this.InstallationFolderBrowserViewModel.BrowsedLocation;
            settings.KeepPreviousParallelVersions = this.KeepPreviousParallelVersions;
            settings.ProxySettings.UseInternetExplorerSettings = this.ProxySettingsSectionViewModel.UseIESettings;
            settings.ProxySettings.Proxy = this.ProxySettingsSectionViewModel.Proxy;
            // An empty or non-numeric port is stored as null; for example "8080" becomes 8080,
            // while "" or "abc" become null.
            settings.ProxySettings.Port = (!string.IsNullOrEmpty(this.ProxySettingsSectionViewModel.Port) && int.TryParse(this.ProxySettingsSectionViewModel.Port, out parsedPortForIeProxy)) ? parsedPortForIeProxy : (int?)null;
            settings.ProxySettings.ProxyRequiresAuthentication = this.ProxySettingsSectionViewModel.ProxyAuthenticationRequired;
            settings.ProxySettings.Username = this.ProxySettingsSectionViewModel.Username;
            settings.ProxySettings.Password = this.ProxySettingsSectionViewModel.Password;

            if (NotificationsSectionViewModel != null)
            {
                // Notification preferences are applied by the section itself rather than carried
                // in the UserSettings object saved below.
                NotificationsSectionViewModel.TryApplyChanges();
            }
            
            // The object is built from scratch, so any UserSettings member not assigned above
            // keeps the default a new instance has.
            SettingsRepository.Save(settings);

            View.Close();
        }

        /// <summary>
        /// Closes without saving; edits held only in the child view models are not persisted.
        /// </summary>
        private void CloseDialog(object param)
        {
            View.Close();
        }

        /// <summary>
        /// Assigning BrowsedLocation may also trigger the change handler. The explicit recheck
        /// keeps the button state right even when no change event is raised.
        /// </summary>
        private void ResetDefaultDownloadLocation(object param)
        {
            this.DownloadFolderBrowserViewModel.BrowsedLocation = new DirectoryLocator().GetDownloadDirectory();
            this.DeleteCacheButtonEnabled = !CheckIsCacheFolderEmpty();
        }

        private void ResetProxySettings(object param)
        {
            this.ProxySettingsSectionViewModel.Reset();
        }

        /// <summary>
        /// The installation defaults are the locator's default install directory with previous
        /// parallel versions not kept.
        /// </summary>
        private void ResetDefaultInstallationSettings(object param)
        {
            this.InstallationFolderBrowserViewModel.BrowsedLocation = new DirectoryLocator().GetDefaultInstallDir();
            this.KeepPreviousParallelVersions = false;
        }

        private void ResetDefaultNotificationsSettings(object param)
        {
            this.NotificationsSectionViewModel.Reset();
        }

        /// <summary>
        /// This is the first step of the cache flow. Delete shows the confirmation; No restores the
        /// button; confirming runs ClearPackagesCash; a failure shows the error, which Ok
        /// dismisses.
        /// </summary>
        private void DeleteCacheButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = false;
            this.DeleteCacheErrorVisible = false;
            this.DeleteCacheConfirmVisible = true;
        }

        /// <summary>
        /// Returns immediately; the deletion and the resulting UI changes complete later on the
        /// dispatcher.
        /// </summary>
        private void ClearPackagesCash(object param)
        {
            TryCleanDownloadsAsync(DowloadedFilesSearchPatterns);
        }

        private void NoButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheConfirmVisible = false;
        }

        private void OkButtonClicked(object param)
        {
            this.DeleteCacheButtonVisible = true;
            this.DeleteCacheButtonEnabled = deleteCacheErrorVisible;
            this.DeleteCacheErrorVisible = false;
        }

        /// <summary>
        /// Proxy strings and the port overwrite the section's values only when saved values are
        /// non-empty or non-null, so otherwise the section keeps what it started with. For example,
        /// a saved port of 8080 becomes the text "8080".
        /// </summary>
        private void LoadCurrentSettings()
        {
            var settings = SettingsRepository.GetCurrentSettings();

            this.KeepPreviousParallelVersions = settings.KeepPreviousParallelVersions;
            this.DownloadFolderBrowserViewModel.BrowsedLocation = settings.DownloadLocation;
            this.InstallationFolderBrowserViewModel.BrowsedLocation = settings.InstallLocation;
            // Depends on the download location assigned just above, because the emptiness check
            // reads BrowsedLocation.
            this.DeleteCacheButtonEnabled = !CheckIsCacheFolderEmpty();

            this.ProxySettingsSectionViewModel.UseIESettings = settings.ProxySettings.UseInternetExplorerSettings;
            if (!string.IsNullOrEmpty(settings.ProxySettings.Proxy))
            {
                this.ProxySettingsSectionViewModel.Proxy = settings.ProxySettings.Proxy;
            }

            if (settings.ProxySettings.Port != null)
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
        }

        /// <summary>
        /// Validation is forced so fields the user never touched are still checked. With IE
        /// settings selected, the system proxy is used; otherwise a proxy is built from the
        /// section's fields. A false result leaves DefaultWebProxy as it was.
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

            System.Net.WebProxy proxy;

            if (!this.ProxySettingsSectionViewModel.TryCreateWebProxy(out proxy))
            {
                return false;
            }

            WebRequest.DefaultWebProxy = proxy;

            return true;
        }

        /// <summary>
        /// An unreadable folder counts as empty, and so does a missing folder via
        /// GetDownloadedFiles; in both cases the delete button ends up disabled.
        /// </summary>
        private bool CheckIsCacheFolderEmpty()
        {
            IList<string> files;
            try
            {
                files = GetDownloadedFiles(DowloadedFilesSearchPatterns);
            }
            catch (System.UnauthorizedAccessException)
            {
                return true;
            }
            return files.Count == 0;
        }

        /// <summary>
        /// If the files cannot be listed, it returns false without deleting anything. An IO or
        /// access failure on one file does not stop the loop: the remaining files are still tried,
        /// and the result is false if any deletion failed.
        /// </summary>
        private bool TryCleanDownloads(string[] searchPatterns)
        {
            bool success = true;
            IList<string> files;

            try
            {
                files = GetDownloadedFiles(searchPatterns);
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }

            foreach (var file in files)
            {
                try
                {
                    this.fileSystemOperator.DeleteFile(file);
                }
                catch (System.IO.IOException)
                {
                    success = false;
                }
                catch (System.UnauthorizedAccessException)
                {
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// The dialog is disabled and the confirmation hidden before the work starts. The
        /// delegate's string argument is ignored and passed null. The delegate runs on a pool
        /// thread, and its callback hands the result to the UI thread through the dispatcher.
        /// </summary>
        private void TryCleanDownloadsAsync(string[] searchPatterns)
        {
            this.Busy = true;
            this.DeleteCacheConfirmVisible = false;
            this.OptionsDialogEnabled = false;
            Func<string, bool> deleteAction = (param) => TryCleanDownloads(searchPatterns);
            AsyncCallback deleteActionCallback = (result) =>
            {                
                this.mainDispatcher.Invoke(() =>
                {
                    // EndInvoke returns TryCleanDownloads' result, and any exception it did not
                    // catch is rethrown here on the dispatcher thread.
                    bool assetsUninstalledSuccessfully = deleteAction.EndInvoke(result);
                    if (assetsUninstalledSuccessfully)
                    {
                        // On success the button reappears disabled, since no matching files are
                        // left. On failure the button stays hidden while the error shows, until
                        // Ok.
                        this.DeleteCacheButtonVisible = true;
                        this.DeleteCacheButtonEnabled = false;
                    }
                    else
                    {
                        this.DeleteCacheErrorVisible = true;
                    }
                    // These run on both paths, so the dialog is always re-enabled once the
                    // callback is reached.
                    this.OptionsDialogEnabled = true;
                    this.Busy = false;
                });
            };

            deleteAction.BeginInvoke(null, deleteActionCallback, null);
        }


        /// <summary>
        /// Reads the current browsed location each time, so results follow the latest folder
        /// choice. A missing folder yields an empty array; otherwise the matches for each pattern
        /// are appended in pattern order.
        /// </summary>
        private IList<string> GetDownloadedFiles(string[] searchPatterns)
        {
            var downloadedPackagesLocation = this.DownloadFolderBrowserViewModel.BrowsedLocation;
            if (!fileSystemOperator.DirectoryExists(downloadedPackagesLocation))
            {
                return new string[0];
            }
            var downloadedPackages = new List<string>();
            foreach (string searchPattern in searchPatterns)
            {
                var installers = fileSystemOperator.GetDirectoryFiles(downloadedPackagesLocation, searchPattern);
                downloadedPackages.AddRange(installers);
            }
            return downloadedPackages;
        }

        /// <summary>
        /// Filters on the property name so that other property changes on the download browser do
        /// not trigger a disk scan; the check runs synchronously on the thread that raised the
        /// event.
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
