/*
 * Offers the user a self-update. If the offer is refused, the session ends and the program shuts
 * down; if it is accepted, the update runs behind a progress dialog. CheckForUpdate only forwards
 * to the SelfUpdater, and SuggestUpdate shows an Update/Cancel prompt through the dialog service.
 * The same shutdown action runs on refusal and is handed to the progress view model.
 */
using System;
using System.Collections.Generic;

using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Dialogs;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.ControlPanel;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	public class SelfUpdateProvider
	{
		private const string UpdateAvailableTitle = "Update available";
		private const string UpdateAvailableMessage = "Contoso Control Panel requires an update in order to continue. Update now?";

		private readonly Action shutdownAction;
		private readonly IGenericDialogService dialogService;
		private readonly SelfUpdater selfUpdater;

		/// <summary>
		/// Uses a new SelfUpdater; the other constructor lets callers supply their own.
		/// </summary>
		public SelfUpdateProvider(Action shutdownAction, IGenericDialogService dialogService)
			: this(shutdownAction, dialogService, new SelfUpdater())
		{
		}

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
			// Any answer other than Update, Cancel included, leads to shutdown.
			if (dialogService.ShowDialog(UpdateAvailableTitle, UpdateAvailableMessage,
					new List<DialogOption> { DialogOption.Update, DialogOption.Cancel }) != DialogOption.Update)

			{
				// The session ends with the self-update reason before the shutdown action runs.
				SessionService.Instance.EndSession(SessionEndReasonType.SelfUpdate, false);
				this.shutdownAction();
			}
			else
			{
				var updateProgressDialog = new UpdateProgressDialogViewModel(this.selfUpdater, this.shutdownAction);

				// The update starts before the progress dialog is shown, and the returned work is
				// not awaited here.
				updateProgressDialog.StartUpdateAsync();

				this.dialogService.ShowDialog<UpdateProgressDialog>(updateProgressDialog);
			}
		}
	}
}
