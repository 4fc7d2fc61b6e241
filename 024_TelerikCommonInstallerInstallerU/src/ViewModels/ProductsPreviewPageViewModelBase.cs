/*
 * Drives the preview step for the chosen install actions. It decides whether licence acceptance
 * and the previous-versions note are needed, offers an install location field when actions require
 * one, shows download and install size estimates, and decides whether the user may move to the
 * next step. The constructor parses the demo pre-selection list and calls Initialize; size
 * estimates wait for the Unity injection method Setup, which supplies the estimation services. The
 * install folder is shared with InstallationHelper.Instance.DefaultInstallDir: UpdateFields writes
 * the browsed location there, and RefreshSettings copies it back into the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public abstract class ProductsPreviewPageViewModelBase : ConfigurationPageViewModelBase
    {
        private const string InstallLocationPreviewMessage = "Great choice! Check the installation folder before going to the last step.";
        private const string GenericPreviewMessage = "A view of your choice before going to the last step.";
        private const string ParallelVersionsRemoved = "All previous versions installed on the machine will be removed.";
        private const string ParallelVersionsKept = "Previous versions installed on the machine will not be removed.";

        /// <summary>
        /// The matching additionalInfo value is a list of product codes separated by semicolons.
        /// </summary>
        private const string ProductCodesWithPreSelectDemosKey = "ProductCodesWithPreSelectDemos";
        /// <summary>
        /// Matched against each visible feature's GlobalFeatureId, ignoring case.
        /// </summary>
        private const string DemosFeatureGlobalId = "Demos";

        private readonly IList<string> productCodesWithPreSelectDemos;

        private DelegateCommand gotoNextStepMouseEnter;
        private DelegateCommand openLicenseAgreementCommand;
        private DelegateCommand showEstimationDetailsCommand;

        private bool licenseAgreementAccepted;
        private bool shouldShowLicenseAgreementHint;
        private string previousVersionsInformation;

        /// <summary>
        /// PageNumber and PageName are fixed for this page; previousStep and nextStep go both to
        /// the base constructor and to Initialize.
        /// </summary>
        public ProductsPreviewPageViewModelBase(IList<InstallActionBase> productActions, NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep, IDictionary<string, string> additionalInfo)
            : base(previousStep, nextStep)
        {
            PageNumber = 2;
            PageName = "ProductsOptionPage";

            // Must run before Initialize, because OverrideLocalDemosDefaultState reads this list.
            productCodesWithPreSelectDemos = GetProductCodesWithPreSelectDemos(additionalInfo);

            Initialize(productActions, previousStep, nextStep);
        }

        public EstimationDetailsWindowViewModel EstimationDetailsViewModel { get; set; }

        /// <summary>
        /// Unity calls this method after construction when it builds the object, so estimates are
        /// first computed here; Populate relies on EstimationDetailsViewModel, which Initialize has
        /// already created.
        /// </summary>
        [InjectionMethod]
        public void Setup(IEstimationDetailsDialogService estimationDetailsService,
            IPackageEstimationRetriever packageEstimationRetriever,
            IActionDiskSpaceEstimationHelper diskSpaceEstimationHelper)
        {
            EstimationDetailsService = estimationDetailsService;
            PackageEstimationRetriever = packageEstimationRetriever;
            DiskSpaceEstimationHelper = diskSpaceEstimationHelper;

            UpdateEstimation();
        }

        /// <summary>
        /// Reads the shared settings in InstallationHelper.Instance again, so the note and the
        /// location field reflect changes made elsewhere since this page was built.
        /// </summary>
        public void RefreshSettings()
        {
            PreviousVersionsInformation = GetPreviousVersionsInformation();
            RefreshInstallLocation();
        }

        protected void Initialize(IList<InstallActionBase> productActions, NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep)
        {
            Initialize(previousStep, nextStep);

            // Assigned first because GetShouldShowPreviousVersionsInformation and the later
            // helpers read ProductActions.
            ProductActions = productActions;

            // Only install and update actions need the licence; a list of only modify, repair or
            // uninstall actions shows none and never blocks on acceptance.
            ShouldShowLicenseAgreement = productActions.Any(x => x is InstallAction || x is UpdateAction);
            ShouldShowLicenseAgreementHint = GetShouldShowLicenseAgreementHint();
            ShouldShowPreviousVersionsInformation = GetShouldShowPreviousVersionsInformation();

            EstimationDetailsViewModel = new EstimationDetailsWindowViewModel();
            PreviousVersionsInformation = GetPreviousVersionsInformation();

            // Commands are created before LicenseAgreementAccepted is set, because its setter
            // calls UpdateCommandStates, which writes openLicenseAgreementCommand.CanExecute.
            openLicenseAgreementCommand = new DelegateCommand(OpenLicenseAgreement);
            gotoNextStepMouseEnter = new DelegateCommand(GoToNextStepMouseEnter);
            showEstimationDetailsCommand = new DelegateCommand(ShowEstimationDetails);

            // Setting false always raises the change and recomputes the hint, even though the
            // field is already false.
            LicenseAgreementAccepted = false;

            InitializeFields(productActions);
            OverrideLocalDemosDefaultState(productActions);
        }

        protected virtual bool GetShouldShowLicenseAgreementHint()
        {
            // Example: with an install action and no acceptance yet this is true; once the licence
            // is accepted, or when no action needs it, it is false.
            return ShouldShowLicenseAgreement && !LicenseAgreementAccepted;
        }

        protected virtual void SetDefaultInstallLocation(string installLocation)
        {
            InstallationHelper.Instance.DefaultInstallDir = installLocation;
        }

        protected virtual bool GetShouldShowPreviousVersionsInformation()
        {
            // True only when some update action's product can install parallel versions; install
            // actions alone never show the note.
            return ProductActions.Where(x => x is UpdateAction).Any(pa => pa.Product.CanInstallParallelVersions);
        }

        /// <summary>
        /// Requires the services from Setup. Each estimate setter raises a change only when the
        /// value differs, and the per-package breakdown feeds the details dialog.
        /// </summary>
        protected virtual void UpdateEstimation()
        {
            TotalEstimation = DiskSpaceEstimationHelper.GetTotalDiskSpaceEstimate(ProductActions);
            DownloadEstimation = DiskSpaceEstimationHelper.GetDownloadSpaceEstimate(ProductActions);
            InstallEstimation = DiskSpaceEstimationHelper.GetInstallSpaceEstimate(ProductActions, true);

            var packageEstimations = PackageEstimationRetriever.GetEstimationsPerPackage(ProductActions);

            EstimationDetailsViewModel.Populate(packageEstimations);
        }

        protected override void UpdateFields()
        {
            // The location might have been altered by the other commands. This will assure that the exact displayed location will be saved.
            if (InstallLocationFieldViewModel != null)
            {
                SetDefaultInstallLocation(InstallLocationFieldViewModel.DirectoryBrowserViewModel.BrowsedLocation);
            }
        }

        protected override bool CheckShouldNavigateToNextPage()
        {
            // Checks run in order and the first failure stops navigation: missing licence
            // acceptance shows the hint, an invalid browsed folder simply returns false, and too
            // little disk space shows a dialog built by DiskCostEstimateFormatter.
            if (ShouldShowLicenseAgreementHint)
            {
                // The hint is started through MainDispatcher here, while GoToNextStepMouseEnter
                // calls it directly.
                MainDispatcher.Invoke(() => ShowNextButtonHintAsync());
                return false;
            }

            if (InstallLocationFieldViewModel != null
                && InstallLocationFieldViewModel.DirectoryBrowserViewModel.ContainsErrors)
            {
                return false;
            }

            // The estimate uses the folder currently shown in the field, which UpdateFields may
            // not yet have copied to the shared default.
            var diskCostEstimate = CreateDiskCostEstimate();

            if (!diskCostEstimate.CheckCost())
            {
                MainDispatcher.Invoke(() => DialogService.ShowDialog("Not Enough Disk Space", DiskCostEstimateFormatter.GetString(diskCostEstimate)));
                return false;
            }
            
            return true;
        }

        protected override void UpdateCommandStates()
        {
            base.UpdateCommandStates();

            // The licence link is disabled while the page is busy or a navigation is pending.
            openLicenseAgreementCommand.CanExecute = !Busy && !NavigationPending;
        }

        protected virtual void OpenLicenseAgreement(object param)
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.LicenseAgreementUrl);
        }

        /// <summary>
        /// The chosen option is captured inside the invoked delegate; OK is only the value it holds
        /// before the dialog runs.
        /// </summary>
        protected DialogOption ShowSqlErrorDialog(string error, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            var resultOption = DialogOption.OK;
            MainDispatcher.Invoke(() => resultOption = DialogService.ShowDialog("SQL Server Validation Failed", error, exceptionMessage, exceptionDetails, options));
            return resultOption;
        }

        protected DialogOption ShowSqlErrorDialog(string error, IList<DialogOption> options)
        {
            return ShowSqlErrorDialog(error, null, null, options);
        }

        protected void ShowSqlErrorDialog(string error)
        {
            MainDispatcher.Invoke(() => DialogService.ShowDialog("SQL Server Validation Failed", error));
        }

        private void ShowEstimationDetails(object param)
        {
            EstimationDetailsService.ShowEstimationDetailsDialog(EstimationDetailsViewModel);
        }

        private DiskCostEstimate CreateDiskCostEstimate()
        {
            // Falls back to the shared default folder when no action has an install location
            // field.
            string defaultInstallDir = InstallationHelper.Instance.DefaultInstallDir;
            if (InstallLocationFieldViewModel != null)
            {
                defaultInstallDir = InstallLocationFieldViewModel.DirectoryBrowserViewModel.BrowsedLocation;
            }

            var diskCostEstimate = DiskSpaceEstimationHelper.GetDiskCostEstimate(ProductActions, defaultInstallDir);

            return diskCostEstimate;
        }

        private void GoToNextStepMouseEnter(object param)
        {
            if (ShouldShowLicenseAgreementHint)
            {
                ShowNextButtonHintAsync();
            }
        }

        /// <summary>
        /// Called from every set of LicenseAgreementAccepted, so ticking or clearing the box
        /// refreshes command states and shows or hides the hint.
        /// </summary>
        private void OnLicenseAgreementAcceptedChanged()
        {
            UpdateCommandStates();
            ShouldShowLicenseAgreementHint = GetShouldShowLicenseAgreementHint();
        }

        private string GetPreviousVersionsInformation()
        {
            // Reads the shared KeepPreviousParallelVersions flag on each call, so RefreshSettings
            // picks up a changed choice.
            if (!InstallationHelper.Instance.KeepPreviousParallelVersions)
            {
                return ParallelVersionsRemoved;
            }

            return ParallelVersionsKept;
        }

        private void InitializeFields(IList<InstallActionBase> productActions)
        {
            var fields = productActions.GetInstallLocationFields();

            // When no action has an install location field, the generic message is used and the
            // field stays null, which hides it through ShouldShowInstallLocationField and makes
            // UpdateFields, RefreshInstallLocation and CreateDiskCostEstimate skip it.
            if (fields.Count() != 0)
            {
                PreviewMessage = InstallLocationPreviewMessage;
                // The field starts at the current shared default folder.
                InstallLocationFieldViewModel = new InstallLocationFieldViewModel(fields, InstallationHelper.Instance.DefaultInstallDir);
            }
            else
            {
                PreviewMessage = GenericPreviewMessage;
                InstallLocationFieldViewModel = null;
            }
        }

        /// <summary>
        /// Only install actions whose product code is listed get their first visible feature with
        /// the Demos global id selected, and nothing is ever deselected. Example: a value of
        /// "ABC;;def" gives the codes ABC and def, so a product with code DEF, compared ignoring
        /// case, has its Demos feature selected.
        /// </summary>
        private void OverrideLocalDemosDefaultState(IList<InstallActionBase> productActions)
        {
            foreach (var action in productActions.Where(a => a is InstallAction))
            {
                if (CheckShouldPreSelectDemosFeature(action))
                {
                    var demosFeature = action.Product.VisibleFeatureSet.VisibleFeatures
                        .FirstOrDefault(x => x.GlobalFeatureId.Equals(DemosFeatureGlobalId, StringComparison.InvariantCultureIgnoreCase));

                    if (demosFeature != null)
                    {
                        demosFeature.IsSelected = true;
                    }
                }
            }
        }

        private void RefreshInstallLocation()
        {
            if (InstallLocationFieldViewModel != null)
            {
                InstallLocationFieldViewModel.DirectoryBrowserViewModel.BrowsedLocation = InstallationHelper.Instance.DefaultInstallDir;
            }
        }

        private IList<string> GetProductCodesWithPreSelectDemos(IDictionary<string, string> additionalInfo)
        {
            // additionalInfo must not be null, since ContainsKey is called on it directly.
            if(additionalInfo.ContainsKey(ProductCodesWithPreSelectDemosKey))
            {
                // RemoveEmptyEntries drops blanks from doubled or trailing semicolons; without the
                // key the list is empty and no demos are pre-selected.
                return additionalInfo[ProductCodesWithPreSelectDemosKey].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }

            return new string[] { };
        }

        private bool CheckShouldPreSelectDemosFeature(InstallActionBase action)
        {
            return productCodesWithPreSelectDemos.Any(c => string.Equals(c, action.Product.Code, StringComparison.InvariantCultureIgnoreCase));
        }

        public ICommand ShowEstimationDetailsCommand
        {
            get { return showEstimationDetailsCommand; }
        }

        public InstallLocationFieldViewModel InstallLocationFieldViewModel { get; private set; }

        public string PreviewMessage { get; private set; }

        /// <summary>
        /// Download, install and total estimates are set only by UpdateEstimation.
        /// </summary>
        public double DownloadEstimation
        {
            get { return downloadEstimation; }
            private set
            {
                if (downloadEstimation == value)
                {
                    return;
                }

                downloadEstimation = value;
                RaisePropertyChanged("DownloadEstimation");
            }
        }

        public double InstallEstimation
        {
            get { return installEstimation; }
            private set
            {
                if (installEstimation == value)
                {
                    return;
                }

                installEstimation = value;
                RaisePropertyChanged("InstallEstimation");
            }
        }

        public double TotalEstimation
        {
            get { return totalEstimation; }
            private set
            {
                if (totalEstimation == value)
                {
                    return;
                }

                totalEstimation = value;
                RaisePropertyChanged("TotalEstimation");
            }
        }

        public bool LicenseAgreementAccepted
        {
            // The setter does not compare values, so every assignment raises the change and runs
            // OnLicenseAgreementAcceptedChanged again.
            get { return licenseAgreementAccepted; }
            set
            {
                licenseAgreementAccepted = value;
                RaisePropertyChanged("LicenseAgreementAccepted");

                OnLicenseAgreementAcceptedChanged();
            }
        }

        public bool ShouldShowLicenseAgreement { get; private set; }

        public bool ShouldShowLicenseAgreementHint
        {
            get { return shouldShowLicenseAgreementHint; }
            set
            {
                if (shouldShowLicenseAgreementHint == value)
                {
                    return;
                }

                shouldShowLicenseAgreementHint = value;
                RaisePropertyChanged("ShouldShowLicenseAgreementHint");
            }
        }

        public bool ShouldShowPreviousVersionsInformation { get; private set; }

        public bool ShouldShowDownloadEstimation
        {
            // False only when every action is an uninstall or uninstall-all; All is true for an
            // empty list, so a page with no actions also hides the estimate.
            get { return !ProductActions.All(x => x is UninstallAction || x is UninstallAllAction);  }
        }

        public bool ShouldShowInstallEstimation
        {
            get { return !ProductActions.All(x => x is UninstallAction || x is UninstallAllAction); }
        }

        public string InstallDir
        {
            get { return installDir; }
            set
            {
                if (installDir == value)
                {
                    return;
                }

                installDir = value;
                RaisePropertyChanged("InstallDir");
            }
        }

        public ICommand GoToNextStepMouseEnterCommand
        {
            get { return gotoNextStepMouseEnter; }
        }

        public ICommand OpenLicenseAgreementCommand
        {
            get { return openLicenseAgreementCommand; }
        }

        public bool ShouldShowInstallLocationField
        {
            get { return InstallLocationFieldViewModel != null; }
        }

        public string PreviousVersionsInformation
        {
            get { return previousVersionsInformation; }
            // Always raises the change, even for the same text, so the view refreshes after each
            // RefreshSettings.
            private set
            {
                previousVersionsInformation = value;
                RaisePropertyChanged("PreviousVersionsInformation");
            }
        }

        protected IEstimationDetailsDialogService EstimationDetailsService { get; private set; }

        protected IPackageEstimationRetriever PackageEstimationRetriever { get; set; }

        /// <summary>
        /// The same list passed to the constructor; estimates, flags and the disk cost check all
        /// read from it.
        /// </summary>
        protected IList<InstallActionBase> ProductActions { get; private set; }

        protected IActionDiskSpaceEstimationHelper DiskSpaceEstimationHelper { get; set; }

        private double downloadEstimation;

        private double installEstimation;

        private double totalEstimation;

        private string installDir;
    }
}
