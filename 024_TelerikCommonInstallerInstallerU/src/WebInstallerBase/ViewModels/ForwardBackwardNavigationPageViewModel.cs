/*
 * A wizard page with a back and a next button. The two commands raise the steps given to the
 * constructor through Navigate; derived pages decide when the commands are enabled and what runs
 * before moving on.
 */
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    /// <summary>
    /// The commands' CanExecute values change only when UpdateCommandStates is called.
    /// </summary>
    public abstract class ForwardBackwardNavigationPageViewModel : NavigationPageViewModel
    {
        private readonly DelegateCommand navigateNextCommand;
        private readonly DelegateCommand navigateBackCommand;
        private bool busy;

        protected ForwardBackwardNavigationPageViewModel(NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep)
        {
            this.PreviousStep = previousStep;
            this.NextStep = nextStep;

            // GoToNextStep and NavigateBack are virtual, so a derived page can validate or do work
            // before navigating.
            this.navigateNextCommand = new DelegateCommand(this.GoToNextStep);
            this.navigateBackCommand = new DelegateCommand(this.NavigateBack);
        }

        public ICommand NavigateNextCommand
        {
            get { return this.navigateNextCommand; }
        }

        public ICommand NavigateBackCommand
        {
            get { return this.navigateBackCommand; }
        }

        /// <summary>
        /// Setting Busy does not refresh the commands; callers call UpdateCommandStates after
        /// changing it.
        /// </summary>
        public bool Busy
        {
            get
            {
                return this.busy;
            }

            set
            {
                if (this.busy == value)
                {
                    return;
                }

                this.busy = value;
                this.RaisePropertyChanged(nameof(this.Busy));
            }
        }

        /// <summary>
        /// Set by derived pages, not here; derived pages use it to bring work back to the UI
        /// thread.
        /// </summary>
        protected Dispatcher MainDispatcher { get; set; }

        protected NavigationEventArgsBase PreviousStep { get; set; }

        protected NavigationEventArgsBase NextStep { get; set; }

        /// <summary>
        /// Both commands are recomputed together from the two overridable state methods.
        /// </summary>
        protected virtual void UpdateCommandStates()
        {
            this.navigateNextCommand.CanExecute = this.GetNavigateToNextStepCanExecuteState();
            this.navigateBackCommand.CanExecute = this.GetNavigateBackCanExecuteState();
        }

        protected virtual bool GetNavigateToNextStepCanExecuteState()
        {
            return !this.Busy;
        }

        protected virtual bool GetNavigateBackCanExecuteState()
        {
            return !this.Busy;
        }

        protected virtual void GoToNextStep(object param)
        {
            this.NavigateToNextStep();
        }

        protected virtual void NavigateBack(object param)
        {
            this.NavigateToPreviousStep();
        }

        /// <summary>
        /// Unlike NavigateToPreviousStep, this is not virtual, so a derived page always reaches
        /// NextStep through it.
        /// </summary>
        protected void NavigateToNextStep()
        {
            this.Navigate(this.NextStep);
        }

        protected virtual void NavigateToPreviousStep()
        {
            this.Navigate(this.PreviousStep);
        }
    }
}
