/*
 * Wraps one control-panel item so the UI can show it and turn the user's choice into a product
 * selection. The constructor copies the item's details, wraps each action in a
 * ProductActionViewModel and hooks each wrapper's PropertyChanged, so upgrade-info visibility is
 * recomputed whenever any action changes. GetProductSelection takes a default action from blocking
 * issues and install state, lets one selected install action override it, and passes the result to
 * ProductSelectionFactory. GetUninstallProductSelection always requests Uninstall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
	public class ProductVersionViewModel : ViewModelBase
	{
		private readonly ControlPanelSubItemModel productVersion;
		private bool shouldShowUpgradeInfo;

		public ProductVersionViewModel(ControlPanelSubItemModel productVersion)
		{
			this.productVersion = productVersion;

			Version = productVersion.Version;
			IsBetaVersion = productVersion.ProductVersion.DevelopmentStage == DataModels.DevelopmentStage.Beta;

			LaunchDate = productVersion.LaunchDate;
			LicenseType = productVersion.LicenseType;

			HasInstallationBlockingIssues = productVersion.HasInstallationBlockingIssues;
			// Aggregate throws on an empty sequence, hence the count check; with no issues the
			// info text stays null.
			if (productVersion.BlockingIssues != null && productVersion.BlockingIssues.Count() > 0)
			{
				// Joins the issues with single spaces, so "A", "B", "C" become "A B C".
				InstallationBlockingIssuesInfo = productVersion.BlockingIssues.Aggregate((x, y) => string.Join(" ", x, y));
			}

			// Any state other than NotInstalled counts as installed.
			IsInstalled = productVersion.ProductInstallationState != ProductInstallationState.NotInstalled;

			Actions = productVersion
				.Actions
				.Select(a =>
					new ProductActionViewModel(a, false))
				.ToList();

			// Must run after Actions is built, since it subscribes to that list's items; until
			// some action raises PropertyChanged, ShouldShowUpgradeInfo stays false.
			SubscribeForActionsStateChanged();

			Status = GetStatus(productVersion);
		}

		public string Version { get; private set; }

		public bool IsBetaVersion { get; private set; }

		public DateTime LaunchDate { get; private set; }

		public LicenseType LicenseType { get; private set; }

		public bool HasInstallationBlockingIssues { get; private set; }

		public string InstallationBlockingIssuesInfo { get; private set; }

		public bool IsInstalled { get; private set; }

		public string Status { get; set; }

		public IList<ProductActionViewModel> Actions { get; private set; }

		public ICommand ExecuteActionCommand { get; private set; }

		public ICommand CancelActionCommand { get; private set; }

		public bool ShouldShowUpgradeInfo
		{
			get
			{
				return shouldShowUpgradeInfo;
			}
			private set
			{
				shouldShowUpgradeInfo = value;
				RaisePropertyChanged("ShouldShowUpgradeInfo");
			}
		}

		public ProductSelection GetProductSelection()
		{
			// Blocking issues give None, an installed version gives ModifyExisting, and otherwise
			// the default is Install.
			ProductStatusAction action = ProductStatusAction.Install;

			if (HasInstallationBlockingIssues)
			{
				action = ProductStatusAction.UnableToInstall;
			}
			else if (IsInstalled)
			{
				action = ProductStatusAction.AlreadyInstalled;
			}

			var selectedAction = Actions
				.Where(a => (a.Action is ProductInstallActionBase) && a.IsSelected);

			// Only exactly one selected install action overrides the default; with none or two
			// selected, the default is kept.
			if (selectedAction.Any() && selectedAction.Count() == 1)
			{
				var theOnlySelectedAction = selectedAction.First();
				action = (theOnlySelectedAction.Action as ProductInstallActionBase).StatusAction;
			}

			var result = ProductSelectionFactory
				.CreateForControlPanel(productVersion.ProductVersion.Id, productVersion.ProductVersion.Code, productVersion.ProductVersion.ReleaseId,  action);

			return result;
		}

		public ProductSelection GetUninstallProductSelection()
		{
			var result = ProductSelectionFactory
				.CreateForControlPanel(productVersion.ProductVersion.Id, productVersion.ProductVersion.Code, productVersion.ProductVersion.ReleaseId, ProductStatusAction.Uninstall);

			return result;
		}

		private string GetStatus(ControlPanelSubItemModel productVersion)
		{
			// Installed takes precedence; a version that is not installed but offers a
			// ProductTrialToDevUpdateAction shows as trial installed, and otherwise the status is
			// empty.
			if (productVersion.ProductInstallationState != ProductInstallationState.NotInstalled)
				return "INSTALLED";
			else if (productVersion.Actions.Any(a => a is ProductTrialToDevUpdateAction))
				return "TRIAL INSTALLED";
			else
				return string.Empty;
		}

		private void SubscribeForActionsStateChanged()
		{
			foreach (ProductActionViewModel actionViewModel in Actions)
			{
				actionViewModel.PropertyChanged += UpdateShouldShowUpgradeInfo;
			}
		}

		private void UpdateShouldShowUpgradeInfo(object sender, EventArgs e)
		{
			var allDisabled = Actions.All(x => !x.IsEnabled);
			var allNotSelected = Actions.All(x => !x.IsSelected);

			// True only when the version is installed, every action is disabled and none is
			// selected; an installed version whose actions are all disabled but one is still
			// selected gives false.
			ShouldShowUpgradeInfo = (IsInstalled && allDisabled) ? allNotSelected : false;
		}
	}
}
