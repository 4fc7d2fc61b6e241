/*
 * Checks whether the application needs a newer version of itself and asks the user to update.
 * Declining ends the session and runs the shutdown action, so the choice is to update or to leave.
 * The check, the update and the progress dialog all use the same SelfUpdater. The shutdown action
 * is also handed to the progress dialog's view model.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.ControlPanel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class SelfUpdateProvider
    {
        private const string UpdateAvailableTitle = "Update available";
        private const string UpdateAvailableMessage = "RenteLix requires an update in order to continue. Update now?";

        private readonly Action shutdownAction;
        private readonly IGenericDialogService dialogService;
        private readonly SelfUpdater selfUpdater;

        public SelfUpdateProvider(Action shutdownAction, IGenericDialogService dialogService)
            : this(shutdownAction, dialogService, new SelfUpdater())
        {
        }

        /// <summary>
        /// Takes a SelfUpdater so a different one can be supplied in place of the default made by
        /// the other constructor. Both public methods are virtual and can be overridden.
        /// </summary>
        public SelfUpdateProvider(Action shutdownAction, IGenericDialogService dialogService, SelfUpdater selfUpdater)
        {
            this.shutdownAction = shutdownAction;
            this.dialogService = dialogService;
            this.selfUpdater = selfUpdater;
        }

        public virtual bool CheckForUpdate()
        {
            return this.selfUpdater.CheckForUpdate();
        }

        public virtual void SuggestUpdate()
        {
            // Only OK and Cancel are offered, and any result other than OK counts as declining.
            var options = new List<DialogOption>() { DialogOption.OK, DialogOption.Cancel };
            DialogOption result = this.dialogService.ShowDialog(UpdateAvailableTitle, UpdateAvailableMessage, options);
            if (result != DialogOption.OK)
            {
                SessionService.Instance.EndSession(SessionEndReasonType.ApplicationReloaded, false);
                this.shutdownAction();
            }
            else
            {
                var updateDialogViewModel = new UpdateProgressDialogViewModel(this.selfUpdater, shutdownAction);
                // The update starts before the progress dialog is shown, so the dialog opens on
                // work already under way.
                updateDialogViewModel.StartUpdateAsync();
                this.dialogService.ShowDialog<UpdateProgressDialog>(updateDialogViewModel);
            }
        }
    }
}
