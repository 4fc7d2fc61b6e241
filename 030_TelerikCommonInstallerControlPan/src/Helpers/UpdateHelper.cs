    /*
     * Checks whether the control panel needs an update and asks the user whether to install it. A
     * Yes answer starts the update through a progress view model and shows a progress dialog for
     * it. Any other answer runs the caller's shutdown action. OfferUpdate does not call
     * CheckForUpdate itself.
     */
    using System;
    using System.Collections.Generic;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.Application.Services;
    using Telerik.CommonInstaller.ControlPanel.Dialogs;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

    namespace Telerik.CommonInstaller.ControlPanel.Helpers
    {
        public class UpdateHelper
        {
            private const string UpdateAvailableTitle = "Update available";

            private const string UpdateAvailableMessage = "RenteLix requires an update before continuing. Update now?";

            private readonly Action shutdownAction;
            private readonly IGenericDialogService dialogService;
            private readonly UpdateService updateService;

            public UpdateHelper(Action shutdownAction, IGenericDialogService dialogService, UpdateService updateService)
            {
                this.shutdownAction = shutdownAction;
                this.dialogService = dialogService;
                this.updateService = updateService;
            }

            public virtual bool CheckForUpdate()
            {
                return this.updateService.CheckControlPanelUpdateAvailable();
            }

            public virtual void OfferUpdate()
            {
                DialogOption userResponse = this.dialogService.ShowDialog(
                    UpdateAvailableTitle,
                    UpdateAvailableMessage,
                    new List<DialogOption> { DialogOption.Yes, DialogOption.No });

                if (userResponse == DialogOption.Yes)
                {
                    var previewProgressDialogViewModel = new UpdateProgressDialogViewModel(this.updateService, this.shutdownAction);
                    // The update is started before the progress dialog is shown, so it is already
                    // running when the dialog opens; the view model also receives the shutdown
                    // action.
                    previewProgressDialogViewModel.StartUpdateAsync();
                    dialogService.ShowDialog<UpdateProgressDialog>(previewProgressDialogViewModel);
                }
                else
                {
                    // Only Yes leads to updating; No or any other response shuts down instead of
                    // continuing.
                    this.shutdownAction();
                }
            }
        }
    }
