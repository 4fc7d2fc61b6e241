/*
 * Backs the main window. It shows the page the navigation controller reports as current and
 * switches the authentication bar, sign-out command, settings button and logo on or off by that
 * page's type. The logged-in email is taken from the AuthenticationService singleton whenever that
 * singleton raises UserEmailChanged. Commands open URLs and the help, options and documentation
 * dialogs, and sign out through the authentication and session singletons before going back to the
 * initial page. userLoggedIn is set only from page changes, and it decides whether the options
 * dialog receives the email.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.ControlPanel.Dialogs;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.ControlPanel.Pages;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class MainWindowViewModel : ViewModelBase
    {
        private readonly NavigationController navigationController;
        private readonly IGenericDialogService dialogService;
        private readonly DelegateCommand signOutCommand;
        private readonly DelegateCommand showHelpDialogCommand;
        private readonly DelegateCommand showOptionsDialogCommand;
        private readonly DelegateCommand showDocumentationDialogCommand;
        /// <summary>
        /// Passed, along with the settings repository, to each OptionsDialogViewModel that the
        /// options command creates.
        /// </summary>
        private readonly Dispatcher mainDispatcher;
        private readonly SettingsRepository settingsRepository;

        private UserControl currentPage;
        private Visibility authenticationBarVisibility;
        private Visibility updateNowButtonVisibility;
        private Visibility updateDownloadProgressVisibility;
        /// <summary>
        /// Backing field of the logo visibility property.
        /// </summary>
        private Visibility controlPanelLabelVisibility;
        private Visibility settingsButtonVisibility;

        private string loggedUserEmail;
        private string downloadProgressText;
        private int updateDownloadProgress;
        /// <summary>
        /// True while the current page is anything but the login page; set only in PageChanged, not
        /// by the authentication service.
        /// </summary>
        private bool userLoggedIn;

        public MainWindowViewModel(
            NavigationController navigationController,
            IGenericDialogService dialogService,
            Dispatcher mainDispatcher,
            SettingsRepository settingsRepository)
        {
            this.navigationController = navigationController;
            this.dialogService = dialogService;
            this.mainDispatcher = mainDispatcher;
            this.settingsRepository = settingsRepository;

            this.OpenPageCommand = new DelegateCommand(this.OpenPage);
            this.signOutCommand = new DelegateCommand(this.SignOut);
            this.showHelpDialogCommand = new DelegateCommand(this.ShowHelpDialog);
            this.showOptionsDialogCommand = new DelegateCommand(this.ShowOptionsDialog);
            this.showDocumentationDialogCommand = new DelegateCommand(this.ShowDocumentationDialog);

            // Starting state before any page change: no authentication bar, with the update
            // button, logo and settings button shown and download progress hidden.
            this.AuthenticationBarVisibility = Visibility.Collapsed;
            this.UpdateNowButtonVisibility = Visibility.Visible;
            this.TelerikLogoVisibility = Visibility.Visible;
            this.UpdateDownloadProgressVisibility = Visibility.Collapsed;
            this.SettingsButtonVisibility = Visibility.Visible;

            // Takes up a page the controller already holds, because the PageChanged subscription
            // below only reports later changes.
            if (this.navigationController.CurrentPage != null)
            {
                this.CurrentPage = this.navigationController.CurrentPage.UIPage;
            }

            this.navigationController.PageChanged += this.PageChanged;
            // Keeps LoggedUserEmail in step with the singleton for the whole life of the window.
            AuthenticationService.Instance.UserEmailChanged += this.HandleUserEmailChanged;
        }

        public UserControl CurrentPage
        {
            get
            {
                return this.currentPage;
            }

            private set
            {
                if (this.currentPage == value)
                {
                    return;
                }

                this.currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// Typed as DelegateCommand rather than ICommand, which lets PageChanged set CanExecute
        /// through it.
        /// </summary>
        public DelegateCommand SingOutCommand
        {
            get
            {
                return this.signOutCommand;
            }
        }

        public ICommand ShowHelpDialogCommand
        {
            get
            {
                return this.showHelpDialogCommand;
            }
        }

        public ICommand ShowOptionsDialogCommand
        {
            get
            {
                return this.showOptionsDialogCommand;
            }
        }

        public ICommand ShowDocumentationDialogCommand
        {
            get
            {
                return this.showDocumentationDialogCommand;
            }
        }

        public string LoggedUserEmail
        {
            get
            {
                return this.loggedUserEmail;
            }

            set
            {
                if (this.loggedUserEmail == value)
                {
                    return;
                }

                this.loggedUserEmail = value;
                this.RaisePropertyChanged("LoggedUserEmail");
            }
        }

        public string DownloadProgressText
        {
            get
            {
                return this.downloadProgressText;
            }
            set
            {
                if (this.downloadProgressText == value)
                {
                    return;
                }

                this.downloadProgressText = value;
                this.RaisePropertyChanged("DownloadProgressText");
            }
        }

        public ICommand OpenPageCommand { get; private set; }

        public int UpdateDownloadProgress
        {
            get
            {
                return this.updateDownloadProgress;
            }
            set
            {
                if (this.updateDownloadProgress == value)
                {
                    return;
                }

                this.updateDownloadProgress = value;
                this.RaisePropertyChanged("UpdateDownloadProgress");
            }
        }

        public Visibility AuthenticationBarVisibility
        {
            get
            {
                return this.authenticationBarVisibility;
            }

            set
            {
                if (this.authenticationBarVisibility == value)
                {
                    return;
                }

                this.authenticationBarVisibility = value;
                this.RaisePropertyChanged("AuthenticationBarVisibility");
            }
        }

        public Visibility UpdateNowButtonVisibility
        {
            get
            {
                return this.updateNowButtonVisibility;
            }

            set
            {
                if (this.updateNowButtonVisibility == value)
                {
                    return;
                }

                this.updateNowButtonVisibility = value;
                this.RaisePropertyChanged("UpdateNowButtonVisibility");
            }
        }

        public Visibility UpdateDownloadProgressVisibility
        {
            get
            {
                return this.updateDownloadProgressVisibility;
            }

            set
            {
                if (this.updateDownloadProgressVisibility == value)
                {
                    return;
                }

                this.updateDownloadProgressVisibility = value;
                this.RaisePropertyChanged("UpdateDownloadProgressVisibility");
            }
        }

        public Visibility TelerikLogoVisibility
        {
            get
            {
                return this.controlPanelLabelVisibility;
            }

            set
            {
                if (this.controlPanelLabelVisibility == value)
                {
                    return;
                }

                this.controlPanelLabelVisibility = value;
                this.RaisePropertyChanged("TelerikLogoVisibility");
            }
        }

        public Visibility SettingsButtonVisibility
        {
            get
            {
                return this.settingsButtonVisibility;
            }

            set
            {
                if (this.settingsButtonVisibility == value)
                {
                    return;
                }

                this.settingsButtonVisibility = value;
                this.RaisePropertyChanged("SettingsButtonVisibility");
            }
        }

        public string AccountUrl
        {
            get
            {
                // Read from the website links singleton on every get, with no change notification.
                return TelerikWebsiteLinks.Instance.AccountUriString;
            }
        }

        private void PageChanged(object sender, PageChangedEventArgs e)
        {
            // The page is replaced first; the setter skips notification when the same control
            // comes back.
            this.CurrentPage = e.CurrentPage.UIPage;

            if (e.CurrentPage.UIPage is LoginPage)
            {
                // On the login page the bar is hidden, sign-out is disabled and the logo is shown;
                // the settings button keeps whatever visibility it already had.
                this.AuthenticationBarVisibility = Visibility.Collapsed;
                this.SingOutCommand.CanExecute = false;
                this.TelerikLogoVisibility = Visibility.Visible;
                this.userLoggedIn = false;
            }
            else
            {
                this.AuthenticationBarVisibility = Visibility.Visible;
                this.SingOutCommand.CanExecute = true;
                this.userLoggedIn = true;

                // The installation progress page disables sign-out and hides settings, overriding
                // the enabling just above; every other page turns both back on.
                if (e.CurrentPage.UIPage is InstallationProgressPage)
                {
                    this.SingOutCommand.CanExecute = false;
                    this.SettingsButtonVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.SingOutCommand.CanExecute = true;
                    this.SettingsButtonVisibility = Visibility.Visible;
                }

                // Products pages hide the logo. Example: going from a products page to the login
                // page brings it back through the first branch.
                if (e.CurrentPage.UIPage is IProductsPage)
                {
                    this.TelerikLogoVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.TelerikLogoVisibility = Visibility.Visible;
                }
            }
        }

        private void HandleUserEmailChanged(object sender, EventArgs args)
        {
            // Reads the singleton's current email and ignores the event args.
            this.LoggedUserEmail = AuthenticationService.Instance.UserEmail;
        }

        private void SignOut(object param)
        {
            // Order matters: authentication is cleared, the session is ended with the logged-out
            // reason, and only then does navigation return to the initial page, whose PageChanged
            // resets the bar and userLoggedIn when it is the login page.
            AuthenticationService.Instance.SignOut();
            SessionService.Instance.EndSession(SessionEndReasonType.UserLoggedOut, true);
            this.navigationController.NavigateToInitialPage();
        }

        private void OpenPage(object param)
        {
            // A parameter that is not a string becomes null and is passed on as null.
            var url = param as string;
            BrowserService.Instance.TryOpenUrl(url);
        }

        private void ShowHelpDialog(object param)
        {
            this.dialogService.ShowDialog<HelpDialog>();
        }

        private void ShowOptionsDialog(object param)
        {
            var currentPage = this.CurrentPage as INavigationPage;

            // The dialog handling needs the page's view model, so a current page that is not an
            // INavigationPage throws InvalidOperationException and no dialog opens.
            if (currentPage == null)
            {
                throw new InvalidOperationException("Failed to open options dialog: could not cast CurrentPage to INavigationPage.");
            }

            // Bottom bars of products and configuration pages are hidden before the dialog call
            // and restored after ShowDialog returns.
            if (currentPage.UIPage.DataContext is ProductsPageViewModel)
            {
                ((ProductsPageViewModel)currentPage.UIPage.DataContext).ShouldHideBottomBar = true;
            }

            if (currentPage.UIPage.DataContext is ConfigurationPageViewModelBase)
            {
                ((ConfigurationPageViewModelBase)currentPage.UIPage.DataContext).ShouldHideBottomBar = true;
            }

            // The email goes to the dialog only while a page other than the login page is shown;
            // on the login page the dialog gets an empty string.
            var email = this.userLoggedIn ? this.LoggedUserEmail : string.Empty;
            this.dialogService.ShowDialog<OptionsDialog>(new Dialogs.ViewModels.OptionsDialogViewModel(this.mainDispatcher, this.settingsRepository, email));

            if (currentPage.UIPage.DataContext is ProductsPageViewModel)
            {
                ((ProductsPageViewModel)currentPage.UIPage.DataContext).ShouldHideBottomBar = false;
            }
            
            // A products preview page reloads its settings after the dialog closes, so it picks up
            // any options that were changed.
            if (currentPage.UIPage.DataContext is ProductsPreviewPageViewModel)
            {
                ((ProductsPreviewPageViewModel)currentPage.UIPage.DataContext).RefreshSettings();
            }

            if (currentPage.UIPage.DataContext is ConfigurationPageViewModelBase)
            {
                ((ConfigurationPageViewModelBase)currentPage.UIPage.DataContext).ShouldHideBottomBar = false;
            }
        }

        private void ShowDocumentationDialog(object param)
        {
            // Opened with Show, unlike the help and options dialogs, which use ShowDialog.
            this.dialogService.Show<DocumentationDialog>();
        }
    }
}
