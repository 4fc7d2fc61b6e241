/*
 * Keeps the install, update and uninstall choices consistent between a list of default actions and
 * a list of all versions by subscribing to selection events on each view model. After
 * construction, HandleProductActionDependencies must be called once to attach the handlers. From
 * then on, any change to IsSelected in one list is mirrored into the other. In the all-versions
 * list, selecting an entry also deselects and locks conflicting versions and force-selects the
 * removals it triggers. Relation lists record which selected entry locked which other entry, so
 * deselecting it undoes only locks that nothing else still holds.
 */
namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using Telerik.CommonInstaller.Application.Actions.ProductActions;
    using Telerik.CommonInstaller.Application.Helpers;

    public class ProductActionsVersionDependenciesResolver
    {
        /// <summary>
        /// Decides which actions match, conflict or trigger removals; every rule about versions
        /// comes from here.
        /// </summary>
        private readonly ProductActionsDependencyManager productActionsDependencyManager;
        private readonly IEnumerable<ProductActionViewModel> defaultActionViewModels;
        private readonly IEnumerable<ProductActionViewModel> allVersionsActionViewModels;
        /// <summary>
        /// Pairs of an all-versions entry and an older conflicting entry it deselected and
        /// disabled; one entry may be locked by several selected entries.
        /// </summary>
        private readonly List<ProductActionRelation> actionRelations = new List<ProductActionRelation>();
        /// <summary>
        /// Pairs of an all-versions entry and a removal it force-selected and disabled; kept apart
        /// from actionRelations because undoing these also deselects the removal.
        /// </summary>
        private readonly List<ProductActionRelation> removeActionRelations = new List<ProductActionRelation>();

        public ProductActionsVersionDependenciesResolver(IEnumerable<ProductActionViewModel> defaultActions, IEnumerable<ProductActionViewModel> allVersionsActions)
            : this(defaultActions, allVersionsActions, new ProductActionsDependencyManager(InstallationHelper.Instance))
        {
        }

        public ProductActionsVersionDependenciesResolver(IEnumerable<ProductActionViewModel> defaultActions, IEnumerable<ProductActionViewModel> allVersionsActions, ProductActionsDependencyManager productActionsDependencyManager)
        {
            // Only view models whose action is a ProductInstallActionBase take part; others are
            // dropped, and ToArray fixes the set at construction so later changes to the source
            // collections are not seen.
            this.defaultActionViewModels = defaultActions.Where(vm => vm.Action is ProductInstallActionBase).ToArray();
            this.allVersionsActionViewModels = allVersionsActions.Where(vm => vm.Action is ProductInstallActionBase).ToArray();
            this.productActionsDependencyManager = productActionsDependencyManager;
        }

        /// <summary>
        /// Each call subscribes another set of handlers, so calling it twice would run every rule
        /// twice per change.
        /// </summary>
        public void HandleProductActionDependencies()
        {
            this.HandleDefaultActionsDependencies();
            this.HandleAllVersionsActionsDependencies();
        }

        private void HandleAllVersionsActionsDependencies()
        {
            foreach (var actionViewModel in this.allVersionsActionViewModels)
            {
                var currentAllVersionDependencyProductAction = actionViewModel.Action as ProductInstallActionBase;
                // IsSelected is only raised when the value really changes, so the mirroring
                // between the two lists stops after one round trip instead of looping.
                actionViewModel.PropertyChanged += (o, e) =>
                {
                    if (e.PropertyName != "IsSelected")
                    {
                        return;
                    }

                    var allVersionDependencyProductActions = this.allVersionsActionViewModels.Select(a => a.Action as ProductInstallActionBase).ToArray();
                    var matchingActions = productActionsDependencyManager.GetMatchingActions(currentAllVersionDependencyProductAction, this.defaultActionViewModels.Select(a => a.Action as ProductInstallActionBase));
                    var matchingActionViewModels = this.defaultActionViewModels.Where(a => matchingActions.Contains(a.Action)).ToArray();

                    foreach (var matchingActionViewModel in matchingActionViewModels)
                    {
                        // A matching uninstall default is left alone while any update default is
                        // selected, so selecting an old version does not replace a chosen update.
                        if (matchingActionViewModel.Action is ProductUninstallAction)
                        {
                            if (this.defaultActionViewModels.Any(a => a.Action is ProductUpdateAction && a.IsSelected))
                            {
                                continue;
                            }
                        }

                        // Selecting a default here fires its PropertyChanging handler, which
                        // deselects the other defaults, and those deselections flow back into this
                        // list.
                        matchingActionViewModel.IsSelected = actionViewModel.IsSelected;
                    }

                    if (actionViewModel.IsSelected)
                    {
                        var previousVersionsConflictingActions = productActionsDependencyManager.GetPreviousVersionsConflictingActions(
                            currentAllVersionDependencyProductAction,
                            allVersionDependencyProductActions);
                        var previousVersionsConflictingActionViewModels = this.allVersionsActionViewModels.Where(a => previousVersionsConflictingActions.Contains(a.Action)).ToArray();

                        foreach (var previousVersionsConflictingActionViewModel in previousVersionsConflictingActionViewModels)
                        {
                            // Deselecting before disabling keeps the entry from being left
                            // selected but unclickable.
                            previousVersionsConflictingActionViewModel.IsSelected = false;
                            previousVersionsConflictingActionViewModel.IsEnabled = false;
                            this.actionRelations.Add(new ProductActionRelation { Action = actionViewModel, DependingAction = previousVersionsConflictingActionViewModel });
                        }

                        var sameVersionConflictingActions = productActionsDependencyManager.GetSameVersionConflictingActions(
                            currentAllVersionDependencyProductAction,
                            allVersionDependencyProductActions);
                        // Same-version conflicts are only deselected, not disabled or recorded, so
                        // the user can pick them again, which then deselects this entry in turn.
                        var sameVersionConflictingActionViewModels = this.allVersionsActionViewModels.Where(a => sameVersionConflictingActions.Contains(a.Action) && a.IsSelected).ToArray();

                        foreach (var sameVersionConflictingActionViewModel in sameVersionConflictingActionViewModels)
                        {
                            sameVersionConflictingActionViewModel.IsSelected = false;
                        }
                        
                        var triggeredRemoveActions = productActionsDependencyManager.GetTriggeredRemoveActions(currentAllVersionDependencyProductAction, allVersionDependencyProductActions);
                        var triggeredRemoveActionViewModels = this.allVersionsActionViewModels.Where(a => triggeredRemoveActions.Contains(a.Action)).ToArray();

                        foreach (var triggeredRemoveActionViewModel in triggeredRemoveActionViewModels)
                        {
                            // The removal becomes selected and cannot be unticked while this entry
                            // stays selected.
                            triggeredRemoveActionViewModel.IsSelected = true;
                            triggeredRemoveActionViewModel.IsEnabled = false;
                            this.removeActionRelations.Add(new ProductActionRelation { Action = actionViewModel, DependingAction = triggeredRemoveActionViewModel });
                        }
                    }
                    else
                    {
                        if (this.actionRelations.Any(r => r.Action == actionViewModel))
                        {
                            // The relations are copied before removal because the loop below
                            // deletes them, yet their dependents are still needed afterwards.
                            var relations = this.actionRelations.Where(r => r.Action == actionViewModel).ToArray();
                            for (int i = 0; i < this.actionRelations.Count(); i++)
                            {
                                if (this.actionRelations[i].Action == actionViewModel)
                                {
                                    // Stepping i back after RemoveAt checks the item that moved
                                    // into the freed index, so adjacent matches are not skipped.
                                    this.actionRelations.RemoveAt(i--);
                                }
                            }

                            foreach (var relation in relations)
                            {
                                // An entry is only re-enabled when no other selected entry still
                                // locks it; for example, if two selected versions both disabled
                                // the same older version, deselecting one leaves it disabled.
                                if (!this.actionRelations.Any(r => r.DependingAction == relation.DependingAction))
                                {
                                    relation.DependingAction.IsEnabled = true;
                                }
                            }
                        }

                        if (this.removeActionRelations.Any(r => r.Action == actionViewModel))
                        {
                            var relations = this.removeActionRelations.Where(r => r.Action == actionViewModel).ToArray();
                            for (int i = 0; i < this.removeActionRelations.Count(); i++)
                            {
                                if (this.removeActionRelations[i].Action == actionViewModel)
                                {
                                    this.removeActionRelations.RemoveAt(i--);
                                }
                            }

                            foreach (var relation in relations)
                            {
                                if (!this.removeActionRelations.Any(r => r.DependingAction == relation.DependingAction))
                                {
                                    relation.DependingAction.IsEnabled = true;
                                    // Unlike conflict locks, a released removal is also
                                    // deselected, since it was only selected because of this
                                    // entry.
                                    relation.DependingAction.IsSelected = false;
                                }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// PropertyChanging runs before the new value is stored, so the others are cleared first
        /// and only one default is ever selected.
        /// </summary>
        private void HandleDefaultActionsDependencies()
        {
            foreach (var actionViewModel in this.defaultActionViewModels)
            {
                actionViewModel.PropertyChanging += (o, e) =>
                {
                    if (e.PropertyName != "IsSelected")
                    {
                        return;
                    }

                    // The setter raises events only on a real change, so a current value of false
                    // here means the entry is about to become selected.
                    if (!actionViewModel.IsSelected)
                    {
                        var otherActionViewModels = this.defaultActionViewModels.Except(new[] { actionViewModel });
                        var selectedActionViewModels = otherActionViewModels.Where(vm => vm.IsSelected).ToArray();
                        foreach (var selectedActionViewModel in selectedActionViewModels)
                        {
                            selectedActionViewModel.IsSelected = false;
                        }
                    }
                };

                actionViewModel.PropertyChanged += (o, e) =>
                {
                    if (e.PropertyName != "IsSelected")
                    {
                        return;
                    }

                    var currentDefaultActionDependency = actionViewModel.Action as ProductInstallActionBase;
                    var matchingActions = productActionsDependencyManager.GetMatchingActions(
                        currentDefaultActionDependency,
                        this.allVersionsActionViewModels.Select(vm => vm.Action as ProductInstallActionBase).ToArray());
                    // Mirroring both ways lets the all-versions handler apply its conflict and
                    // removal rules to defaults as well.
                    var matchingActionViewModels = this.allVersionsActionViewModels.Where(a => matchingActions.Contains(a.Action)).ToArray();
                    foreach (var matchingActionViewModel in matchingActionViewModels)
                    {
                        matchingActionViewModel.IsSelected = actionViewModel.IsSelected;
                    }
                };
            }
        }

        /// <summary>
        /// Action is the selected all-versions entry that imposed the lock, and DependingAction is
        /// the entry it locked.
        /// </summary>
        private class ProductActionRelation
        {
            public ProductActionViewModel Action { get; set; }

            public ProductActionViewModel DependingAction { get; set; }
        }
    }
}
