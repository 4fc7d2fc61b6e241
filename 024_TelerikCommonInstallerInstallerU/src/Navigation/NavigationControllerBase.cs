/*
 * Base class for moving the installer between pages. A derived controller names a page type and
 * view model, and this class builds the page with that view model as its DataContext, moves event
 * subscriptions from the old view model to the new one, and raises PageChanged. Later view models
 * can be built on a background worker while the previous page is marked pending. Failures become a
 * NavigationException naming the pages involved. A view model's Navigated goes to the abstract
 * OnNavigated, and its MinimizeRequested is re-raised by the controller.
 */
using System;
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.BackgroundWorkers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public abstract class NavigationControllerBase
    {
        #region Properties

        public INavigationPage CurrentPage { get; private set; }

        public NavigationPageViewModel CurrentPageViewModel { get; set; }

        #endregion

        #region Events

        public event EventHandler<PageChangedEventArgs> PageChanged;

        public event EventHandler MinimizeRequested;

        #endregion

        #region Fields

        //for dependency injection support of unit tests (one can't pass constructor arguments to WPF pages)
        private readonly PageViewModelRepositoryBase pageViewModelFactory;
        private readonly INavigationPageFactory pageFactory;

        #endregion

        #region Methods

        /// <summary>
        /// Called whenever the current page's view model raises Navigated, and derived controllers
        /// handle the request here.
        /// </summary>
        protected abstract void OnNavigated(object sender, NavigationEventArgsBase e);

        public NavigationControllerBase(PageViewModelRepositoryBase pageViewModelFactory, INavigationPageFactory pageFactory)
        {
            this.pageViewModelFactory = pageViewModelFactory;
            this.pageFactory = pageFactory;
        }

        /// <summary>
        /// Order matters here. Old subscriptions are dropped before the new page is made, and
        /// CurrentPageViewModel and CurrentPage are both set before the view model's OnNavigated
        /// runs. PageChanged fires last, so listeners see the new page fully wired.
        /// </summary>
        protected virtual void NavigateToPage<TPage>(NavigationPageViewModel nextPageViewModel)
            where TPage : INavigationPage, new()
        {
            OnBeforePageChanged(nextPageViewModel);

            var page = this.pageFactory.Create<TPage>(nextPageViewModel);

            this.CurrentPageViewModel = nextPageViewModel;
            this.CurrentPageViewModel.Navigated += this.Navigated;
            this.CurrentPageViewModel.MinimizeRequested += this.OnMinimizeRequested;

            this.CurrentPage = page;

            this.CurrentPageViewModel.OnNavigated();

            OnAfterPageChanged(new PageChangedEventArgs(page));
        }

        /// <summary>
        /// Unsubscribing keeps a page that is no longer shown from driving navigation or minimizing
        /// through this controller.
        /// </summary>
        protected virtual void OnBeforePageChanged(NavigationPageViewModel nextPageViewModel)
        {
            if (this.CurrentPageViewModel != null)
            {
                this.CurrentPageViewModel.Navigated -= this.Navigated;
                this.CurrentPageViewModel.MinimizeRequested -= this.OnMinimizeRequested;
            }
        }

        protected virtual void OnAfterPageChanged(PageChangedEventArgs eventArgs)
        {
            if (this.PageChanged != null)
            {
                this.PageChanged(this, eventArgs);
            }
        }

        protected void GetViewModelAndNavigateToInitialPage<TPage, TViewModel>()
            where TPage : INavigationPage, new()
            where TViewModel : NavigationPageViewModel
        {
            var initialPageViewModel = this.pageViewModelFactory.GetViewModel<TViewModel>();
            NavigateToPage<TPage>(initialPageViewModel);
        }

        /// <summary>
        /// Builds the next view model through a background worker and navigates when the worker
        /// completes. The previous page is flagged pending first, and the flag is cleared only
        /// after a successful navigation.
        /// </summary>
        protected virtual void GetViewModelAndNavigateToSubsequentPageAsync<TPage, TViewModel>(NavigationPageViewModel previousPageViewModel)
            where TPage : INavigationPage, new()
            where TViewModel : NavigationPageViewModel
        {
            var previousPageName = previousPageViewModel.PageName;
            var subsequentPageName = string.Empty;
            previousPageViewModel.SetNavigationPending(true);
            var worker = this.CreateBackgroundWorker();
            worker.DoWork += (sender, args) =>
                {
                    args.Result = this.pageViewModelFactory.GetViewModel<TViewModel>(); 
                };

            worker.RunWorkerCompleted += (sender, args) =>
                {
                    if (args.Error != null)
                    {
                        // subsequentPageName is still empty here because the view model was never
                        // built, so the message names only the page being left.
                        // ThrowNavigationException always throws, so the code below is not
                        // reached.
                        ThrowNavigationException(previousPageName, subsequentPageName, args.Error);
                    }

                    try
                    {
                        // A result that is not a NavigationPageViewModel becomes a null reference
                        // on the next line, which is caught and reported as a navigation error.
                        var subsequentPageViewModel = args.Result as NavigationPageViewModel;
                        subsequentPageName = subsequentPageViewModel.PageName;

                        NavigateToPage<TPage>(subsequentPageViewModel);
                        previousPageViewModel.SetNavigationPending(false);
                    }
                    catch (Exception ex)
                    {
                        ThrowNavigationException(previousPageName, subsequentPageName, ex);
                    }
                };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Same flow as the overload above, except that argument is handed to the repository when
        /// the view model is built.
        /// </summary>
        protected void GetViewModelAndNavigateToSubsequentPageAsync<TPage, TViewModel>(NavigationPageViewModel previousPageViewModel, object argument)
            where TPage : INavigationPage, new()
            where TViewModel : NavigationPageViewModel
        {
            var previousPageName = previousPageViewModel.PageName;
            var subsequentPageName = string.Empty;
            previousPageViewModel.SetNavigationPending(true);
            var worker = this.CreateBackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                args.Result = this.pageViewModelFactory.GetViewModel<TViewModel>(argument);
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                if (args.Error != null)
                {
                    ThrowNavigationException(previousPageName, subsequentPageName, args.Error);
                }

                try
                {
                    var subsequentPageViewModel = args.Result as NavigationPageViewModel;
                    subsequentPageName = subsequentPageViewModel.PageName;

                    NavigateToPage<TPage>(subsequentPageViewModel);
                    previousPageViewModel.SetNavigationPending(false);
                }
                catch (Exception ex)
                {
                    ThrowNavigationException(previousPageName, subsequentPageName, ex);
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Overridable so a derived or test controller can supply its own worker.
        /// </summary>
        protected virtual IBackgroundWorker CreateBackgroundWorker()
        {
            return new BackgroundWorkerWrapper();
        }

        /// <summary>
        /// Always throws. For example, an InvalidOperationException with message Busy, raised while
        /// leaving a page named Welcome before the next page name is known, gives "Error navigating
        /// from Welcome: InvalidOperationException, Busy". The original stack trace text travels
        /// with the new exception.
        /// </summary>
        private void ThrowNavigationException(string previousPageName, string subsequentPageName, Exception exception)
        {
            var message = string.Empty;
            var exceptionTypeName = exception.GetType().Name;
            if (string.IsNullOrEmpty(subsequentPageName))
            {
                message = string.Format("Error navigating from {0}: {1}, {2}", previousPageName, exceptionTypeName, exception.Message);
            }
            else
            {
                message = string.Format("Error navigating from {0} to {1}: {2}, {3}", previousPageName, subsequentPageName,
                    exceptionTypeName, exception.Message);
            }

            throw new NavigationException(message, exception.StackTrace);
        }

        /// <summary>
        /// Re-raises the view model's request with the controller as sender, so listeners need not
        /// track which page is current.
        /// </summary>
        private void OnMinimizeRequested(object sender, EventArgs e)
        {
            if (this.MinimizeRequested != null)
            {
                this.MinimizeRequested(this, new EventArgs());
            }
        }

        private void Navigated(object sender, NavigationEventArgsBase e)
        {
            OnNavigated(sender, e);
        }

        #endregion
    }
}
