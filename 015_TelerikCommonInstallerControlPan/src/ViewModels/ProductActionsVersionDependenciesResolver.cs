/*
 * Keeps selection consistent between a default list of install actions and a list covering all
 * product versions by subscribing to each item's selection events. Handlers on default items allow
 * at most one selected default item and copy its selection onto matching all-versions items.
 * Handlers on all-versions items copy selection back to matching default items. On select they
 * deselect and lock earlier conflicting versions, deselect same-version conflicts, and
 * force-select and lock triggered remove actions, recording who locked what. On deselect, an item
 * is unlocked only once no other selected item still holds it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
	public class ProductActionsVersionDependenciesResolver
	{
		/// <summary>
		/// Pairs of a selected all-versions item and the earlier-version item it disabled; one
		/// depending item can appear in several pairs.
		/// </summary>
		private readonly List<ProductActionRelation> actionRelations = new List<ProductActionRelation>();
		private readonly IEnumerable<ProductActionViewModel> allVersionsActionViewModels;
		private readonly IEnumerable<ProductActionViewModel> defaultActionViewModels;
		private readonly ProductActionsDependencyManager productActionsDependencyManager;
		/// <summary>
		/// Pairs of a selected all-versions item and the remove action it forced on.
		/// </summary>
		private readonly List<ProductActionRelation> removeActionRelations = new List<ProductActionRelation>();

		public ProductActionsVersionDependenciesResolver(IEnumerable<ProductActionViewModel> defaultActions,
			IEnumerable<ProductActionViewModel> allVersionsActions)
			: this(defaultActions, allVersionsActions, new ProductActionsDependencyManager(InstallationHelper.Instance))
		{
		}

		public ProductActionsVersionDependenciesResolver(IEnumerable<ProductActionViewModel> defaultActions,
			IEnumerable<ProductActionViewModel> allVersionsActions, ProductActionsDependencyManager productActionsDependencyManager)
		{
			// Only install-type actions are kept, and ToArray fixes both lists at construction
			// time.
			this.defaultActionViewModels =
				defaultActions.Where(vm => vm.Action is ProductInstallActionBase).ToArray();
			this.allVersionsActionViewModels =
				allVersionsActions.Where(vm => vm.Action is ProductInstallActionBase).ToArray();
			this.productActionsDependencyManager = productActionsDependencyManager;
		}

		/// <summary>
		/// Only subscribes handlers; nothing changes until an IsSelected change fires on some item.
		/// </summary>
		public void HandleProductActionDependencies()
		{
			this.HandleDefaultActionsDependencies();
			this.HandleAllVersionsActionsDependencies();
		}

		private void HandleAllVersionsActionsDependencies()
		{
			foreach (ProductActionViewModel actionViewModel in allVersionsActionViewModels)
			{
				ProductInstallActionBase installActionBase = actionViewModel.Action as ProductInstallActionBase;

				actionViewModel.PropertyChanged += delegate(object o, PropertyChangedEventArgs e)
				{
					if (e.PropertyName != "IsSelected")
					{
						return;
					}

					// Includes the changed item itself, so the manager decides what counts as a
					// conflict with it.
					ProductInstallActionBase[] otherVersionActions =
						this.allVersionsActionViewModels.Select(a => a.Action as ProductInstallActionBase).ToArray();
					var matchingActions = this.productActionsDependencyManager.GetMatchingActions(installActionBase,
						this.defaultActionViewModels.Select(a => a.Action as ProductInstallActionBase));

					foreach (
						ProductActionViewModel defaultActionViewModel in
							this.defaultActionViewModels.Where(a => matchingActions.Contains(a.Action))
								.ToArray())
					{
						// An uninstall entry keeps its state while any default update action is
						// selected.
						if (defaultActionViewModel.Action is ProductUninstallAction)
						{
							if (this.defaultActionViewModels.Any(
								a =>
								a.Action is ProductUpdateAction && a.IsSelected))
							{
								continue;
							}

						}

						// This raises the default item's own handlers, which push selection back
						// here; the equality check in the IsSelected setter ends the loop.
						defaultActionViewModel.IsSelected = actionViewModel.IsSelected;
					}


					if (actionViewModel.IsSelected)
					{
						var previousVersionsConflictingActions =
							this.productActionsDependencyManager.GetPreviousVersionsConflictingActions(installActionBase,
								otherVersionActions);
						foreach (
							ProductActionViewModel previousVersionActionViewModel in
								this.allVersionsActionViewModels.Where(
									a => previousVersionsConflictingActions.Contains(a.Action)).ToArray())
						{
							// Deselected before being disabled, so it cannot stay selected while
							// locked.
							previousVersionActionViewModel.IsSelected = false;
							previousVersionActionViewModel.IsEnabled = false;
							this.actionRelations.Add(new ProductActionRelation
							{
								Action = actionViewModel,
								DependingAction = previousVersionActionViewModel
							});
						}

						var sameVersionConflictingActions =
							this.productActionsDependencyManager.GetSameVersionConflictingActions(installActionBase, otherVersionActions);
						// Same-version conflicts are only deselected; they stay enabled and get no
						// relation.
						foreach (ProductActionViewModel actionVm in this.allVersionsActionViewModels.Where(a => sameVersionConflictingActions.Contains(a.Action) && a.IsSelected).ToArray())
						{
							actionVm.IsSelected = false;
						}

						// Remove actions forced here stay selected and locked until every item
						// that triggered them is deselected.
						var triggeredRemoveActions = this.productActionsDependencyManager.GetTriggeredRemoveActions(installActionBase,
								otherVersionActions);
						foreach (ProductActionViewModel removeActionVm in this.allVersionsActionViewModels.Where(a => triggeredRemoveActions.Contains(a.Action)).ToArray())
						{
							removeActionVm.IsSelected = true;
							removeActionVm.IsEnabled = false;
							this.removeActionRelations.Add(new ProductActionRelation
							{
								Action = actionViewModel,
								DependingAction = removeActionVm
							});
						}
					}
					else
					{
						if (this.actionRelations.Any(r => r.Action == actionViewModel))
						{
							var relatedActions = this.actionRelations.Where(r => r.Action == actionViewModel).ToArray();

							// The i-- after RemoveAt keeps the index on the element that shifted
							// down: with [A, A, B] the first removal sets i to -1, the loop raises
							// it to 0, and the second A is checked.
							for (int i = 0; i < this.actionRelations.Count(); i++)
							{
								if (this.actionRelations[i].Action == actionViewModel)
								{
									this.actionRelations.RemoveAt(i--);
								}
							}

							foreach (ProductActionRelation relation in relatedActions)
							{
								// If two newer versions both blocked item X, deselecting one
								// leaves X disabled because the other pair remains.
								if (!this.actionRelations.Any(r => r.DependingAction == relation.DependingAction))
								{
									relation.DependingAction.IsEnabled = true;
								}
							}
						}

						if (this.removeActionRelations.Any(r => r.Action == actionViewModel))
						{
							var removeRelatedActions =
								this.removeActionRelations.Where(r => r.Action == actionViewModel).ToArray();

							for (int i = 0; i < this.removeActionRelations.Count(); i++)
							{
								if (this.removeActionRelations[i].Action == actionViewModel)
								{
									this.removeActionRelations.RemoveAt(i--);
								}
							}

							foreach (ProductActionRelation relation in removeRelatedActions)
							{
								if (!this.removeActionRelations.Any(r => r.DependingAction == relation.DependingAction))
								{
									relation.DependingAction.IsEnabled = true;
									// Released remove actions are also deselected, undoing the
									// forced selection.
									relation.DependingAction.IsSelected = false;
								}
							}
						}
					}
				};
			}
		}

		private void HandleDefaultActionsDependencies()
		{
			foreach (ProductActionViewModel actionViewModel in defaultActionViewModels)
			{
				// PropertyChanging runs before the flip, so IsSelected being false means this item
				// is about to be selected; clearing the others keeps at most one default item
				// selected.
				actionViewModel.PropertyChanging += delegate(object o, PropertyChangingEventArgs e)
				{
					if (e.PropertyName != "IsSelected")
					{
						return;
					}

					if (!actionViewModel.IsSelected)
					{
						foreach (ProductActionViewModel actionVm in this.defaultActionViewModels.Except(new[] { actionViewModel })
							.Where(vm => vm.IsSelected).ToArray())
						{
							actionVm.IsSelected = false;
						}
					}
				};

                actionViewModel.PropertyChanged += delegate(object o, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName != "IsSelected")
                    {
                        return;
                    }

                    // The constructor filter guarantees this cast succeeds.
                    var actionBase = actionViewModel.Action as ProductInstallActionBase;
                    var matchingActions = this.productActionsDependencyManager.GetMatchingActions(actionBase,
                        this.allVersionsActionViewModels.Select(a => a.Action as ProductInstallActionBase).ToArray());
                    foreach (ProductActionViewModel defaultActionViewModel in this.allVersionsActionViewModels.Where(a => matchingActions.Contains(a.Action)).ToArray())
                    {
                        defaultActionViewModel.IsSelected = actionViewModel.IsSelected;
                    }
                };
			}
		}

		/// <summary>
		/// One lock record: Action is the selected item, DependingAction the item it disabled or
		/// forced on.
		/// </summary>
		private class ProductActionRelation
		{
			public ProductActionViewModel Action { get; set; }

			public ProductActionViewModel DependingAction { get; set; }
		}
	}
}
