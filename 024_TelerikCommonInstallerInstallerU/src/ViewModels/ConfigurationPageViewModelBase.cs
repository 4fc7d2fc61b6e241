/*
 * A wizard page whose next step first checks the page (CheckShouldNavigateToNextPage, off the UI
 * thread, since the checks may ask the user through the dialog service on the main dispatcher),
 * then writes the page's values to its fields (UpdateFields) and navigates. The dialog service
 * and the main dispatcher come from the container (BuildUp).
 */
using System;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public abstract class ConfigurationPageViewModelBase : ForwardBackwardNavigationPageViewModel
    {
        private bool shouldHideBottomBar;

        protected ConfigurationPageViewModelBase(NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep)
            : base(previousStep, nextStep)
        {
        }

        /// <summary>
        /// Raises a change only when the value actually differs, so bindings are not refreshed
        /// needlessly.
        /// </summary>
        public bool ShouldHideBottomBar
        {
            get
            {
                return this.shouldHideBottomBar;
            }

            set
            {
                if (this.shouldHideBottomBar == value)
                {
                    return;
                }

                this.shouldHideBottomBar = value;
                this.RaisePropertyChanged(nameof(this.ShouldHideBottomBar));
            }
        }

        /// <summary>
        /// Holds the value last given to SetNavigationPending. Both command-state checks read it.
        /// </summary>
        protected bool NavigationPending { get; private set; }

        protected IInstallerDialogService DialogService { get; private set; }

        /// <summary>
        /// Unity calls this marked method during build-up, after the constructor has run.
        /// DialogService and MainDispatcher are therefore still null inside constructors.
        /// </summary>
        [InjectionMethod]
        public void Initialize(IInstallerDialogService dialogService, Dispatcher mainDispatcher)
        {
            this.DialogService = dialogService;
            this.MainDispatcher = mainDispatcher;
        }

        /// <summary>
        /// Calls the base first, then records the flag and refreshes the commands, so Next and Back
        /// are disabled while a navigation is pending.
        /// </summary>
        public override void SetNavigationPending(bool navigationPending)
        {
            base.SetNavigationPending(navigationPending);

            this.NavigationPending = navigationPending;
            this.UpdateCommandStates();
        }

        /// <summary>
        /// Lets a derived page set its previous and next steps after construction.
        /// </summary>
        protected void Initialize(NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep)
        {
            this.PreviousStep = previousStep;
            this.NextStep = nextStep;
        }

        /// <summary>
        /// Runs on a thread-pool thread through BeginInvoke, not on the UI thread. Returning false
        /// keeps the user on this page with the commands enabled again.
        /// </summary>
        protected virtual bool CheckShouldNavigateToNextPage()
        {
            return true;
        }

        /// <summary>
        /// Runs on the UI thread, only after the check returned true and right before navigating.
        /// </summary>
        protected virtual void UpdateFields()
        {
        }

        /// <summary>
        /// Next stays disabled while a check is running or a navigation is pending.
        /// </summary>
        protected override bool GetNavigateToNextStepCanExecuteState()
        {
            return !this.Busy && !this.NavigationPending;
        }

        /// <summary>
        /// Back has the same rule as Next, so neither can start while a check runs.
        /// </summary>
        protected override bool GetNavigateBackCanExecuteState()
        {
            return !this.Busy && !this.NavigationPending;
        }

        /// <summary>
        /// Busy is set and the commands refreshed before the check starts, so a second click cannot
        /// start a second check.
        /// </summary>
        protected override void GoToNextStep(object param)
        {
            this.Busy = true;
            this.UpdateCommandStates();

            Func<bool> check = this.CheckShouldNavigateToNextPage;
            // The callback runs on the pool thread, and Invoke moves the rest to the UI thread.
            // Busy is cleared before EndInvoke, so a check that threw is rethrown there with the
            // page already usable again.
            AsyncCallback callback = (r) => this.MainDispatcher.Invoke(new Action(() =>
            {
                this.Busy = false;
                this.UpdateCommandStates();

                if (check.EndInvoke(r))
                {
                    this.UpdateFields();
                    this.NavigateToNextStep();
                }
            }));

            // Starts the check and returns at once. No state object is passed because the callback
            // captures check itself.
            check.BeginInvoke(callback, null);
        }
    }
}
