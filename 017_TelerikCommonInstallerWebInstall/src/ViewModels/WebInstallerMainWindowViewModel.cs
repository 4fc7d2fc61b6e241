/*
 * Main window view model for the web installer. It adds a navigation bar and a page title to the
 * shared main window model. On each page change it lets the base handler run, then looks up the
 * new page's title and publishes it through CurrentPageTitle.
 */
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;
using Telerik.CommonInstaller.WebInstaller.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class WebInstallerMainWindowViewModel : Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels.MainWindowViewModel
    {
        /// <summary>
        /// Stored from the constructor; nothing else in this class reads it.
        /// </summary>
        private readonly IGenericDialogService dialogService;
        private readonly PageTitleResolver pageTitleResolver;
        
        private string currentPageTitle;

        public WebInstallerMainWindowViewModel(NavigationControllerBase navigationController,
            IGenericDialogService dialogService)
            : base(navigationController)
        {
            this.dialogService = dialogService;
            NavigationBarItemsResolver navigationBarItemsResolver = new NavigationBarItemsResolver();
            // The navigation bar shares the navigation controller passed to the base class, and a
            // new items resolver is created for each window view model.
            this.NavigationBarViewModel = new NavigationBarViewModel(navigationController, navigationBarItemsResolver);
            this.pageTitleResolver = new PageTitleResolver();
        }

        public string CurrentPageTitle
        {
            get { return this.currentPageTitle; }
            set
            {
                // Skipping equal values keeps PropertyChanged from firing when a page change keeps
                // the same title.
                if (this.currentPageTitle == value)
                {
                    return;
                }

                this.currentPageTitle = value;
                this.RaisePropertyChanged("CurrentPageTitle");
            }
        }

        public NavigationBarViewModel NavigationBarViewModel { get; set; }

        protected override void PageChanged(object sender, PageChangedEventArgs e)
        {
            // The base handler runs first, so the title lookup sees CurrentPage as the base has
            // left it.
            base.PageChanged(sender, e);

            this.CurrentPageTitle = this.pageTitleResolver.GetTitleByPage(this.CurrentPage);
        }
    }
}
