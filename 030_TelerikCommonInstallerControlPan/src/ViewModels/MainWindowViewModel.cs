/*
 * Backs the main window: it mirrors the navigation controller's current page into CurrentPage and,
 * on every PageChanged, sets the authentication bar, the sign-out command, the settings button and
 * the logo according to the page type. The signed-in email is read from the authentication service
 * whenever its credential-changed event fires. Commands sign out and return to the initial page,
 * open a URL through the browser service, and show the help, options and documentation dialogs
 * through the dialog service. Around the options dialog, the current page's view model has its
 * bottom-bar flags set before the dialog and cleared after it, and a preview page's settings are
 * refreshed afterwards.
 */
namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using Telerik.CommonInstaller.Application;
    using Telerik.CommonInstaller.Application.Services;
    using Telerik.CommonInstaller.Application.UserSettings;
    using Telerik.CommonInstaller.ControlPanel.Dialogs;
    using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
    using Telerik.CommonInstaller.ControlPanel.Navigation;
    using Telerik.CommonInstaller.ControlPanel.Pages;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
    using Telerik.CommonInstaller.InstallerUIBase.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.Navigation;
    using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The dispatcher and the settings repository are used only to build the options dialog's
        /// view model.
        /// </summary>
        private readonly NavigationController navigationController;
        private readonly IGenericDialogService dialogService;
        private readonly DelegateCommand signOutCommand;
        private readonly DelegateCommand showHelpDialogCommand;
        private readonly DelegateCommand showOptionsDialogCommand;
        private readonly DelegateCommand showDocumentationDialogCommand;
        private readonly Dispatcher mainDispatcher;
        private readonly SettingsRepository settingsRepository;

        private UserControl currentPage;
        private Visibility authenticationBarVisibility;
        /// <summary>
        /// The update button, progress and progress-text properties receive at most initial values
        /// in this class; nothing here changes them afterwards.
        /// </summary>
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
        /// Defaults match the login page: the authentication bar is collapsed and the logo and
        /// settings button are visible. If the controller already has a page, only CurrentPage is
        /// taken from it, and the chrome keeps these defaults until the next PageChanged.
        /// </summary>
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

            this.AuthenticationBarVisibility = Visibility.Collapsed;
            this.UpdateNowButtonVisibility = Visibility.Visible;
            this.TelerikLogoVisibility = Visibility.Visible;
            this.UpdateDownloadProgressVisibility = Visibility.Collapsed;
            this.SettingsButtonVisibility = Visibility.Visible;

            if (this.navigationController.CurrentPage != null)
            {
                this.CurrentPage = this.navigationController.CurrentPage.UIPage;
            }

            // Both subscriptions are made in the constructor and are not removed anywhere in this
            // class.
            this.navigationController.PageChanged += this.PageChanged;

            AuthenticationService.Instance.CurrentUserCredentialChanged += this.HandleCurrentCredentialChanged;
        }

        /// <summary>
        /// The private setter means the page changes only through the constructor or PageChanged,
        /// that is, through the navigation controller.
        /// </summary>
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
        /// Typed as DelegateCommand rather than ICommand so that PageChanged can set CanExecute
        /// directly.
        /// </summary>
        public DelegateCommand SingOutCommand
        {
            get
            {
                return this.signOutCommand;
            }
        }

        public System.Windows.Input.ICommand ShowHelpDialogCommand
        {
            get
            {
                return this.showHelpDialogCommand;
            }
        }

        public System.Windows.Input.ICommand ShowOptionsDialogCommand
        {
            get
            {
                return this.showOptionsDialogCommand;
            }
        }

        public System.Windows.Input.ICommand ShowDocumentationDialogCommand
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

        /// <summary>
        /// The parameter is expected to be a URL string; any other value becomes null through the
        /// as cast in OpenPage and is still passed to TryOpenUrl.
        /// </summary>
        public System.Windows.Input.ICommand OpenPageCommand { get; private set; }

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

        /// <summary>
        /// Read straight from the links singleton on each get, with no change notification.
        /// </summary>
        public string AccountUrl
        {
            get
            {
                return TelerikWebsiteLinks.Instance.AccountUriString;
            }
        }

        /// <summary>
        /// On a login page, the bar is collapsed, sign-out is disabled, the logo is shown, and the
        /// method returns early, leaving the settings button as it was. On any other page, the bar
        /// is shown. For example, on an installation progress page sign-out ends up disabled and
        /// settings hidden, and on a products page the logo is hidden.
        /// </summary>
        private void PageChanged(object sender, PageChangedEventArgs e)
        {
            this.CurrentPage = e.CurrentPage.UIPage;

            if (e.CurrentPage.UIPage is LoginPage)
            {
                this.AuthenticationBarVisibility = Visibility.Collapsed;
                this.SingOutCommand.CanExecute = false;
                this.TelerikLogoVisibility = Visibility.Visible;
                return;
            }

            this.AuthenticationBarVisibility = Visibility.Visible;
            // This value is overwritten by the branch just below, which makes the final decision
            // on sign-out.
            this.SingOutCommand.CanExecute = true;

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

            if (e.CurrentPage.UIPage is ProductsPage)
            {
                this.TelerikLogoVisibility = Visibility.Collapsed;
            }
            else
            {
                this.TelerikLogoVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Reads the email from the service singleton, not from the event arguments.
        /// </summary>
        private void HandleCurrentCredentialChanged(object sender, EventArgs args)
        {
            this.LoggedUserEmail = AuthenticationService.Instance.CurrentUserEmail;
        }

        /// <summary>
        /// Signs out while keeping the user name, ends the session as a normal closing, then
        /// navigates to the initial page, whose PageChanged resets the chrome.
        /// </summary>
        private void SignOut(object param)
        {
            AuthenticationService.Instance.SignOutAndKeepUserName();
            SessionService.Instance.EndSession(SessionEndReasonType.NormalClosing, true);
            this.navigationController.NavigateToInitialPage();
        }

        private void OpenPage(object param)
        {
            string url = param as string;
            BrowserService.Instance.TryOpenUrl(url);
        }

        private void ShowHelpDialog(object param)
        {
            this.dialogService.ShowDialog<HelpDialog>();
        }

        /// <summary>
        /// Throws if the current page does not implement INavigationPage. ProductsPageViewModel and
        /// ConfigurationPageViewModelBase are checked independently, so a view model matching both
        /// has both flags set before ShowDialog and cleared after it returns.
        /// </summary>
        private void ShowOptionsDialog(object param)
        {
            var currentPageView = this.CurrentPage as INavigationPage;
            if (currentPageView == null)
            {
                throw new InvalidOperationException("Failed to open options dialog: could not cast CurrentPage to INavigationPage.");
            }

            if (currentPageView.UIPage.DataContext is ProductsPageViewModel)
            {
                ((ProductsPageViewModel)currentPageView.UIPage.DataContext).ShouldHideBottomBar = true;
            }

            if (currentPageView.UIPage.DataContext is ConfigurationPageViewModelBase)
            {
                ((ConfigurationPageViewModelBase)currentPageView.UIPage.DataContext).ShouldHideBottomBar = true;
            }

            var optionsDialogViewModel = new OptionsDialogViewModel(this.mainDispatcher, this.settingsRepository);
            this.dialogService.ShowDialog<OptionsDialog>(optionsDialogViewModel);

            if (currentPageView.UIPage.DataContext is ProductsPageViewModel)
            {
                ((ProductsPageViewModel)currentPageView.UIPage.DataContext).ShouldHideBottomBar = false;
            }

            // Only a preview page has its settings refreshed after the dialog closes.
            if (currentPageView.UIPage.DataContext is ProductsPreviewPageViewModel)
            {
                ((ProductsPreviewPageViewModel)currentPageView.UIPage.DataContext).RefreshSettings();
            }

            if (currentPageView.UIPage.DataContext is ConfigurationPageViewModelBase)
            {
                ((ConfigurationPageViewModelBase)currentPageView.UIPage.DataContext).ShouldHideBottomBar = false;
            }
        }

        /// <summary>
        /// Uses Show with no view model, where the help and options dialogs use ShowDialog.
        /// </summary>
        private void ShowDocumentationDialog(object param)
        {
            this.dialogService.Show<DocumentationDialog>();
        }
    }
}
