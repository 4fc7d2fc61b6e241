/*
 * Builds the page shown after installation ends. It turns an installation summary into follow-up
 * actions, each with a name, image, label, click handler and visibility flag. The constructor
 * first works out shared facts: overall success, the allowed action names, quick-start
 * eligibility, installed demos, a project-template dialog, failure guides, and whether only the
 * main product was installed. InitActionsViewModels then uses these facts to build each action and
 * show or hide it. InitMainAction promotes one action to MainAction. Handlers open links, launch
 * tools or show a dialog, and log the choice through TrackFinalAction. The troubleshooting dialog
 * service is injected after construction and is used only when clicked.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    /// <summary>
    /// Summary page view model whose action list and main action are fixed in the constructor from
    /// the installation summary and the collection's extra info; only the click handlers run later.
    /// </summary>
    public class SummaryPageViewModel : SummaryPageViewModelBase
    {
        /// <summary>
        /// Names passed to TrackFinalAction when an action runs. DemosActionType and
        /// TroubleshootingActionType also serve as the visible labels of their buttons.
        /// </summary>
        private const string LaunchVisualStudioActionType = "LaunchVisualStudio";
        private const string QuickStartLinkActionType = "QuickStartLink";
        private const string DemosActionType = "Demos";
        private const string LocalDemosActionType = "LocalDemos";
        private const string SDKExamplesType = "SDKExamples";
        private const string GitHubRepoExamplesType = "GitHubRepoExamples";
        private const string OnlineTrainingActionType = "OnlineTraining";
        private const string DocsAndSupportActionType = "DocsAndSupport";
        private const string OfflineInstallersActionType = "OfflineInstallers";
        private const string GettingStartedActionType = "GettingStarted";
        private const string TroubleshootingActionType = "Troubleshooting";

        /// <summary>
        /// Image paths for the action buttons; the quick-start and getting-started actions share
        /// the same image.
        /// </summary>
        private const string LaunchVisualStudioActionImageName = "Images\\launchVisualstudio.png";
        private const string QuickStartLinkActionImageName = "Images\\getstarted.png";
        private const string DemosActionImageName = "Images\\demosAndSampleApps.png";
        private const string LocalDemosActionImageName = "Images\\localDemos.png";
        private const string OnlineTrainingActionImageName = "Images\\onlineTraining.png";
        private const string SDKExamplesActionImageName = "Images\\sdkExamples.png";
        private const string GitHubRepoExamplesActionImageName = "Images\\gitHubRepoExamples.png";
        private const string DocsAndSupportActionImageName = "Images\\docsAndSupport.png";
        private const string GettingStartedActionImageName = "Images\\getstarted.png";
        private const string DownloadOfflineInstallerActionImageName = "Images\\download.png";
        private const string OpenTroubleshootingDialogActionImageName = "Images\\troubleshooting.png";

        /// <summary>
        /// Action identifiers compared, case-sensitively, against the semicolon-separated list read
        /// from the collection info by GetAvailableActionNames.
        /// </summary>
        private const string LaunchVsActionName = "LaunchVsAction";
        private const string LaunchQuickStartLinkActionName = "LaunchQuickStartLinkAction";
        private const string DemosActionName = "DemosAction";
        private const string LocalDemosActionName = "LocalDemosAction";
        private const string GettingStartedsActionName = "GettingStartedAction";
        private const string OnlineTrainingActionName = "OnlineTrainingAction";
        private const string SDKExamplesActionName = "SDKExamplesAction";
        private const string GitHubRepoExamplesActionName = "GitHubRepoExamplesAction";
        private const string DocsAndSupportActionName = "DocsAndSupportAction";
        private const string DownloadOfflineInstallerActionName = "DownloadOfflineInstallerAction";
        private const string TroubleshootingActionName = "TroubleshootingAction";

        /// <summary>
        /// App settings key that holds the code of the collection being installed;
        /// GetCurrentCollectionCode reads it to find the main product.
        /// </summary>
        private const string CurrentCollectionProductCodeSettingKey = "CurrentCollection";

        private readonly ProductQuickStartLinkAction quickStartLinkAction;
        private readonly VSProjectTemplateDialogWrapper dialogWrapperWithTelerikProjectTemplates;
        private readonly IList<IErrorTroubleshootingGuide> troubleshootingGuides;
        /// <summary>
        /// These flags are computed once in the constructor and feed the visibility rules in
        /// InitActionsViewModels.
        /// </summary>
        private readonly bool onlyMainProductInstalled;
        private readonly bool canLaunchQuickStartLink;
        private readonly bool demosInstalledForTheProduct;
        private readonly bool allInstallationsAreSuccessful;
        /// <summary>
        /// Empty means no filtering: CheckIsActionAvailable then allows every action name.
        /// </summary>
        private readonly IList<string> availableActionNames;

        /// <summary>
        /// Null until the injection method runs; only OpenTroubleshootingDialog uses it.
        /// </summary>
        private ITroubleshootingDialogService troubleshootingDialogService;
        private VisualStudioWrapper visualStudioWrapper;

        /// <summary>
        /// Holds every created action, visible or not, in creation order; that order decides the
        /// fallback main action in InitMainAction.
        /// </summary>
        private IList<SummaryPageActionViewModel> allActions;

        public SummaryPageViewModel(InstallationSummary summary, ProductQuickStartLinkAction quickStartLinkAction,
			VisualStudioWrapper visualStudioWrapper, IDictionary<string, string> collectionAdditionalInfo)
			: base(summary)
        {
            PageName = "InstallationSummaryPage";
            PageNumber = 5;

            // Must be set before InitActionsViewModels, which gates most actions on it.
            // OverallFinishedState comes from the base class built from the summary.
            this.allInstallationsAreSuccessful = this.OverallFinishedState == FinishState.Successful;
            this.availableActionNames = GetAvailableActionNames(collectionAdditionalInfo);

            // Assigned before CheckCanLaunchQuickStartLink, because that method reads this field
            // rather than a parameter.
            this.quickStartLinkAction = quickStartLinkAction;
            this.canLaunchQuickStartLink = CheckCanLaunchQuickStartLink(summary);
            this.demosInstalledForTheProduct = CheckDemosInstalled(summary.ActionSummaries);
            this.dialogWrapperWithTelerikProjectTemplates = GetLatestStudioTemplatesDialogWithTelerikTemplates(summary.ActionSummaries);
            this.troubleshootingGuides = GetTroubleshootingGuides(summary);
            // Must be set before InitActionsViewModels, whose local-demos visibility check calls
            // IsVisualStudioAvailable and GetLocalDemosPath through this wrapper.
            this.visualStudioWrapper = visualStudioWrapper;
            this.onlyMainProductInstalled = IsOnlyMainProductInstalled(summary);
            // Sets a flag on the shared links singleton before the actions are built and read its
            // URLs and paths.
            TelerikWebsiteLinks.Instance.ShouldUseProductSpecificURLs = this.onlyMainProductInstalled;

            // InitMainAction reads the IsVisible flags set here, so the two calls must stay in
            // this order.
            InitActionsViewModels(summary);
            InitMainAction();
        }

        public SummaryPageActionViewModel MainAction { get; private set; }

        /// <summary>
        /// Rebuilt on each read, so it reflects later IsVisible changes, such as the main action
        /// that InitMainAction hides.
        /// </summary>
        public IList<SummaryPageActionViewModel> AllVisibleActions
        {
            get
            {
                return this.allActions.Where(x => x.IsVisible).ToList();
            }
        }

        public SummaryPageActionViewModel LaunchVisualStudioAction { get; private set; }
        public SummaryPageActionViewModel LaunchQuickStartLinkAction { get; private set; }
        public SummaryPageActionViewModel GettingStartedAction { get; private set; }
        public SummaryPageActionViewModel DemosAction { get; private set; }
        public SummaryPageActionViewModel LocalDemosAction { get; private set; }
        public SummaryPageActionViewModel DocsAndSupportAction { get; private set; }
        public SummaryPageActionViewModel SDKExamplesAction { get; private set; }
        public SummaryPageActionViewModel GitHubRepoExamplesAction { get; private set; }
        public SummaryPageActionViewModel OnlineTrainingAction { get; private set; }
        public SummaryPageActionViewModel DownloadOfflineInstallerAction { get; private set; }
        public SummaryPageActionViewModel OpenTroubleshootingDialogAction { get; private set; }

        /// <summary>
        /// Unity calls this after the constructor, so the service is not available while the
        /// actions are being built.
        /// </summary>
        [InjectionMethod]
        public void InitializeTroubleshootingDialogService(ITroubleshootingDialogService troubleshootingDialogService)
        {
            this.troubleshootingDialogService = troubleshootingDialogService;
        }

        /// <summary>
        /// Passes the successfully installed products to the template selector; the method is
        /// virtual so a subclass can supply a different selector.
        /// </summary>
        protected virtual VSProjectTemplateSelector CreateVisualStudioDetector(IEnumerable<ActionSummary> summaries)
        {
			var succesfulProducts = summaries.Where(x => x.FinishState == FinishState.Successful)
				 .Select(x => x.Product as ProductVersion).ToList();

			return new VSProjectTemplateSelector(succesfulProducts);
        }

        /// <summary>
        /// Returns false when no successful product matches the current collection code. Otherwise
        /// it reports whether the main product's demos feature is installed.
        /// </summary>
        protected virtual bool CheckDemosInstalled(IEnumerable<ActionSummary> summaries)
        {
            var mainProduct = GetMainProduct(summaries);
            if (mainProduct == null)
            {
                return false;
            }

            // Codes containing "JUSTMOCK" or "MAUI" count as having demos without checking any
            // feature.
            if(mainProduct.Code.Contains("JUSTMOCK") || mainProduct.Code.Contains("MAUI"))
            {
                return true;
            }

            var globalFeaturesRetriever = new GlobalFeaturesRetriever();
            // Finds the visible feature whose global id matches the demos global feature id,
            // ignoring case; a missing feature gives false, otherwise its IsInstalled value.
            var demosFeature = mainProduct.VisibleFeatureSet.VisibleFeatures
                .FirstOrDefault(x => x.GlobalFeatureId.Equals(globalFeaturesRetriever.DemosGlobalFeature.Id, System.StringComparison.InvariantCultureIgnoreCase));
            if (demosFeature == null)
            {
                return false;
            }

            return demosFeature.IsInstalled;
        }

        /// <summary>
        /// Reads the collection code from app settings and maps a few codes onto the product code
        /// used in the summary. The first matching branch wins, so a setting containing both
        /// "XAMARIN" and "KENDOUITRIAL" becomes "UIXAM".
        /// </summary>
        protected virtual string GetCurrentCollectionCode(List<ProductVersion> installedProducts)
        {
            string collectionCode = ConfigurationManager.AppSettings[CurrentCollectionProductCodeSettingKey];

            if (collectionCode.Contains("REPORTSERVER"))
            {
                collectionCode = "REPSERVER";
            }
            else if (collectionCode.Contains("XAMARIN"))
            {
                collectionCode = "UIXAM";
            }
            else if (collectionCode.Contains("KENDOUITRIAL"))
            {
                collectionCode = "KENDOUIMVC";
            }

            return collectionCode;
        }

        /// <summary>
        /// True only when a quick-start action was supplied and the summary has a successful entry
        /// with the same product code.
        /// </summary>
        private bool CheckCanLaunchQuickStartLink(InstallationSummary summary)
        {
            var canLaunchQsLink = false;
            if (this.quickStartLinkAction != null)
            {
                var productCode = this.quickStartLinkAction.Product.Code;
                canLaunchQsLink = summary.ActionSummaries.Any(s => s.Product.Code == productCode && s.FinishState == FinishState.Successful);
            }

            return canLaunchQsLink;
        }

        /// <summary>
        /// The selector may return null. A null result hides LaunchVisualStudioAction and makes
        /// TryLaunchVisualStudio do nothing.
        /// </summary>
        private VSProjectTemplateDialogWrapper GetLatestStudioTemplatesDialogWithTelerikTemplates(IEnumerable<ActionSummary> summaries)
        {
            return CreateVisualStudioDetector(summaries).GetLatestStudioWithTelerikProjectTemplates();
        }

        /// <summary>
        /// Gathers the error info of every failed summary, in order; OpenTroubleshootingDialog
        /// shows the dialog only when this list is non-empty.
        /// </summary>
        private IList<IErrorTroubleshootingGuide> GetTroubleshootingGuides(InstallationSummary summary)
        {
            return summary.ActionSummaries.Where(a => a.FinishState == FinishState.Failed)
                            .Select(a => a.ErrorInfo).ToArray();
        }

        /// <summary>
        /// Looks up the list that matches the overall finish state. For example,
        /// "DemosAction;DocsAndSupportAction;;" gives two names, because empty entries are dropped.
        /// A missing key leaves the list empty, which allows every action.
        /// </summary>
        private IList<string> GetAvailableActionNames(IDictionary<string, string> collectionAdditionalInfo)
        {
            var availableActionNames = new List<string>();
            var availableActionsKey = GetAvailableActionsKey();
            if (collectionAdditionalInfo.ContainsKey(availableActionsKey))
            {
                availableActionNames = collectionAdditionalInfo[availableActionsKey].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            return availableActionNames;
        }

        /// <summary>
        /// Maps the overall finish state to a key in the collection info; any other state leaves
        /// the key empty.
        /// </summary>
        private string GetAvailableActionsKey()
        {
            var key = string.Empty;
            switch (this.OverallFinishedState)
            {
                case FinishState.Successful:
                    key = "SuccessfulInstallationActions";
                    break;
                case FinishState.Failed:
                    key = "FailedInstallationActions";
                    break;
                case FinishState.Cancelled:
                    key = "CancelledInstallationActions";
                    break;
            }

            return key;
        }

        /// <summary>
        /// Creates the actions in a fixed order, and that order is the order of AllVisibleActions.
        /// Each visibility rule combines overall success, the allow-list and action-specific
        /// checks. Some rules read the IsVisible value of an action created earlier, so reordering
        /// the blocks changes the results.
        /// </summary>
        private void InitActionsViewModels(InstallationSummary summary)
        {
            this.allActions = new List<SummaryPageActionViewModel>();

            this.LaunchVisualStudioAction = new SummaryPageActionViewModel(LaunchVsActionName, LaunchVisualStudioActionImageName, "Launch VS", TryLaunchVisualStudio);
            this.LaunchVisualStudioAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(LaunchVsActionName) && this.dialogWrapperWithTelerikProjectTemplates != null;
            this.allActions.Add(this.LaunchVisualStudioAction);

            // "RUN" is only a label fallback; without a quick-start action,
            // canLaunchQuickStartLink is false, so the action stays hidden anyway.
            var launchQsLinkActionName = this.quickStartLinkAction != null ? quickStartLinkAction.LinkText : "RUN";
            this.LaunchQuickStartLinkAction = new SummaryPageActionViewModel(LaunchQuickStartLinkActionName, QuickStartLinkActionImageName, launchQsLinkActionName, LaunchQuickStartLink);
            // Hidden whenever the launch-VS action is visible, so the two are never shown
            // together.
            this.LaunchQuickStartLinkAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(LaunchQuickStartLinkActionName) && this.canLaunchQuickStartLink && !this.LaunchVisualStudioAction.IsVisible;
            this.allActions.Add(this.LaunchQuickStartLinkAction);

            this.GettingStartedAction = new SummaryPageActionViewModel(GettingStartedsActionName, GettingStartedActionImageName, "Getting Started", GoToGettingStarted);
            this.GettingStartedAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(GettingStartedsActionName) && !string.IsNullOrEmpty(TelerikWebsiteLinks.Instance.GettingStartedUrl);
            this.allActions.Add(this.GettingStartedAction);

            this.LocalDemosAction = new SummaryPageActionViewModel(LocalDemosActionName, LocalDemosActionImageName, "Local Demos", TryOpenLocalDemos);
            // Requires every one of these: full success, only the main product installed, allowed
            // by name, demos installed, a usable IDE, a configured relative path, and a matching
            // file actually found under the install directory.
            this.LocalDemosAction.IsVisible = this.allInstallationsAreSuccessful && this.onlyMainProductInstalled && CheckIsActionAvailable(LocalDemosActionName) && this.demosInstalledForTheProduct && this.visualStudioWrapper.IsVisualStudioAvailable
                && !string.IsNullOrEmpty(TelerikWebsiteLinks.Instance.LocalDemosRelativePath) && !string.IsNullOrEmpty(GetLocalDemosPath());
            this.allActions.Add(this.LocalDemosAction);

            // DemosAction is created only when local demos are hidden, so it stays null whenever
            // LocalDemosAction is visible.
            if (!this.LocalDemosAction.IsVisible)
            {
                this.DemosAction = new SummaryPageActionViewModel(DemosActionName, DemosActionImageName, DemosActionType, GoToDemos);
                this.DemosAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(DemosActionName);
                this.allActions.Add(this.DemosAction);
            }

            this.DocsAndSupportAction = new SummaryPageActionViewModel(DocsAndSupportActionName, DocsAndSupportActionImageName, "Docs & Support", GoToDocsAndSupport);
            this.DocsAndSupportAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(DocsAndSupportActionName);
            this.allActions.Add(this.DocsAndSupportAction);

            this.OnlineTrainingAction = new SummaryPageActionViewModel(OnlineTrainingActionName, OnlineTrainingActionImageName, "Online Training", GoToOnlineTraining);
            this.OnlineTrainingAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(OnlineTrainingActionName);
            this.allActions.Add(this.OnlineTrainingAction);

            this.SDKExamplesAction = new SummaryPageActionViewModel(SDKExamplesActionName, SDKExamplesActionImageName, "SDK Examples", GoToSDKExamples);
            this.SDKExamplesAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(SDKExamplesActionName) && !string.IsNullOrEmpty(TelerikWebsiteLinks.Instance.SDKExamplesUrl);
            this.allActions.Add(this.SDKExamplesAction);

            this.GitHubRepoExamplesAction = new SummaryPageActionViewModel(GitHubRepoExamplesActionName, GitHubRepoExamplesActionImageName, "GitHub Repo with Examples", GoToGitHubRepoExamples);
            this.GitHubRepoExamplesAction.IsVisible = this.allInstallationsAreSuccessful && CheckIsActionAvailable(GitHubRepoExamplesActionName) && !string.IsNullOrEmpty(TelerikWebsiteLinks.Instance.GitHubRepoExamplesUrl);
            this.allActions.Add(this.GitHubRepoExamplesAction);

            this.DownloadOfflineInstallerAction = new SummaryPageActionViewModel(DownloadOfflineInstallerActionName, DownloadOfflineInstallerActionImageName, "Download", DownloadOfflineInstaller);
            // Shown for failed or cancelled outcomes and skips the allow-list, unlike the other
            // actions.
            this.DownloadOfflineInstallerAction.IsVisible = !this.allInstallationsAreSuccessful;
            this.allActions.Add(this.DownloadOfflineInstallerAction);

            this.OpenTroubleshootingDialogAction = new SummaryPageActionViewModel(TroubleshootingActionName, OpenTroubleshootingDialogActionImageName, TroubleshootingActionType, OpenTroubleshootingDialog);
            // Depends on individual failed summaries rather than the overall state, and still goes
            // through the allow-list.
            var gotInstallationErrors = summary.ActionSummaries.Any(x => x.FinishState == FinishState.Failed);
            this.OpenTroubleshootingDialogAction.IsVisible = gotInstallationErrors && CheckIsActionAvailable(TroubleshootingActionName);
            this.allActions.Add(this.OpenTroubleshootingDialogAction);
        }

        private void TryLaunchVisualStudio()
        {
            // Tracks the action only if the launch call returns. An exception is reported under
            // "LaunchVisualStudioError" and is not tracked.
            if (this.dialogWrapperWithTelerikProjectTemplates != null)
            {                
                try
                {
                    this.dialogWrapperWithTelerikProjectTemplates.LaunchAndSelectTelerikProjectTemplate();
                    TrackFinalAction(LaunchVisualStudioActionType);
                }
                catch (System.Exception ex)
                {
                    new HandledErrorMetricsReporter().ReportAsync(ex, "LaunchVisualStudioError");
                }
            }
        }

        /// <summary>
        /// Finds the demos file again on each click. A .sln file opens in the latest IDE through
        /// the wrapper, and any other file goes to Process.Start. Failures are reported under
        /// "LaunchVisualStudioDemosError".
        /// </summary>
        private void TryOpenLocalDemos()
        {
            try
            {
                var localDemosFilePath = GetLocalDemosPath();
                if (!string.IsNullOrEmpty(localDemosFilePath))
                {
                    if (localDemosFilePath.EndsWith(".sln"))
                    {
                        this.visualStudioWrapper.LaunchLatestVisualStudioWithSolution(localDemosFilePath);
                    }
                    else
                    {
                        Process.Start(localDemosFilePath);
                    }

                    TrackFinalAction(LocalDemosActionType);
                }
            }
            catch (System.Exception ex)
            {
                new HandledErrorMetricsReporter().ReportAsync(ex, "LaunchVisualStudioDemosError");
            }
        }

        /// <summary>
        /// Searches the default install directory and all its subfolders for files named like the
        /// configured relative path. It returns the first file whose full path contains that
        /// relative path, or null when nothing matches or no path is configured.
        /// </summary>
        private string GetLocalDemosPath()
        {
            if (!string.IsNullOrEmpty(TelerikWebsiteLinks.Instance.LocalDemosRelativePath))
            {
                var localDemosRelativePath = GetDemosRelativePath(TelerikWebsiteLinks.Instance.LocalDemosRelativePath);
                var localDemosFileName = Path.GetFileName(localDemosRelativePath);
                foreach (var sample in Directory.GetFiles(InstallationHelper.Instance.DefaultInstallDir, localDemosFileName, SearchOption.AllDirectories))
                {
                    // This is a plain substring test, so a relative path of Demos\App.sln matches
                    // C:\Install\X\Demos\App.sln.
                    if (sample.Contains(localDemosRelativePath))
                    {
                        return sample;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Swaps "VS.sln" for the latest IDE version plus ".sln". For example, a version string V2
        /// turns Samples\VS.sln into Samples\V2.sln; other paths are returned unchanged.
        /// </summary>
        private string GetDemosRelativePath(string localDemosRelativePath)
        {
            if (localDemosRelativePath.Contains("VS.sln"))
            {
                return localDemosRelativePath.Replace("VS.sln", string.Format("{0}.sln", this.visualStudioWrapper.GetLatestVSVersion()));
            }

            return localDemosRelativePath;
        }

        /// <summary>
        /// Rechecks the constructor's eligibility flag, so the quick-start action runs only if its
        /// product was installed successfully.
        /// </summary>
        private void LaunchQuickStartLink()
        {
            if (this.canLaunchQuickStartLink)
            {
                this.quickStartLinkAction.Execute();
                TrackFinalAction(QuickStartLinkActionType);
            }
        }

        /// <summary>
        /// Like the other browser handlers below, this logs the final action right after asking the
        /// browser service to open the URL.
        /// </summary>
        private void GoToOnlineTraining()
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.OnlineTrainingUrl);
            TrackFinalAction(OnlineTrainingActionType);
        }

        private void GoToGettingStarted()
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.GettingStartedUrl);
            TrackFinalAction(GettingStartedActionType);
        }

        private void GoToDemos()
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.DemosUrl);
            TrackFinalAction(DemosActionType);
        }

        private void GoToDocsAndSupport()
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.DocsAndSupportUrl);
            TrackFinalAction(DocsAndSupportActionType);
        }

        private void GoToSDKExamples()
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.SDKExamplesUrl);
            TrackFinalAction(SDKExamplesType);
        }

        private void GoToGitHubRepoExamples()
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.GitHubRepoExamplesUrl);
            TrackFinalAction(GitHubRepoExamplesType);
        }

        private void DownloadOfflineInstaller()
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.OfflineInstallersUri);
            TrackFinalAction(OfflineInstallersActionType);
        }

        /// <summary>
        /// Needs the injected dialog service; with no failure guides nothing is shown or tracked.
        /// </summary>
        private void OpenTroubleshootingDialog()
        {
            if (this.troubleshootingGuides.Count != 0)
            {
                this.troubleshootingDialogService.ShowTroubleshootingDialog(this.troubleshootingGuides);
                TrackFinalAction(TroubleshootingActionType);
            }
        }

        /// <summary>
        /// For example, with the list ["DemosAction"], "DemosAction" is allowed and
        /// "LaunchVsAction" is not; with an empty list both are allowed.
        /// </summary>
        private bool CheckIsActionAvailable(string actionName)
        {
            var isActionAvailable = true;
            if (this.availableActionNames.Count != 0)
            {
                isActionAvailable = this.availableActionNames.Contains(actionName);
            }

            return isActionAvailable;
        }

        /// <summary>
        /// Picks the main action by fixed priority: quick start, launch VS, local demos, web demos,
        /// then docs.
        /// </summary>
        private void InitMainAction()
        {
            if (this.LaunchQuickStartLinkAction.IsVisible)
            {
                this.MainAction = this.LaunchQuickStartLinkAction;
                return;
            }
            else if (this.LaunchVisualStudioAction.IsVisible)
            {
                this.MainAction = this.LaunchVisualStudioAction;
                return;
            }
            else if (this.LocalDemosAction.IsVisible)
            {
                this.MainAction = this.LocalDemosAction;
                return;
            }
            else if (this.DemosAction.IsVisible)
            {
                this.MainAction = this.DemosAction;
                return;
            }
            else if (this.DocsAndSupportAction.IsVisible)
            {
                this.MainAction = this.DocsAndSupportAction;
                return;
            }
            else if (this.allInstallationsAreSuccessful)
            {
                var firstVisibleAction = this.allActions.FirstOrDefault(x => x.IsVisible);
                if (firstVisibleAction != null)
                {
                    firstVisibleAction.IsVisible = false;
                    this.MainAction = firstVisibleAction;
                }
            }
            else
            {
                this.MainAction = this.DownloadOfflineInstallerAction;
            }
        }

        /// <summary>
        /// More than two summaries give false. Exactly two give true only when one of them is a
        /// successful "CP" product and the main product also succeeded. A single summary needs only
        /// the main product to have succeeded.
        /// </summary>
        private bool IsOnlyMainProductInstalled(InstallationSummary summary)
        {
            if (summary.ActionSummaries.Count > 2)
            {
                return false;
            }

            if (summary.ActionSummaries.Count == 2 && !IsControlPanelInstalled(summary.ActionSummaries))
            {
                return false;
            }

            return GetMainProduct(summary.ActionSummaries) != null;
        }

        /// <summary>
        /// True when any successful product has the code "CP"; the finish state of the other
        /// summaries is ignored here.
        /// </summary>
        private bool IsControlPanelInstalled(IEnumerable<ActionSummary> summaries)
        {
            var succesfulProducts = summaries.Where(x => x.FinishState == FinishState.Successful)
                 .Select(x => x.Product as ProductVersion)
                .ToList();

            string controlPanelCollectionCode = "CP";
            var controlPanel = succesfulProducts.Where(x => x.Code == controlPanelCollectionCode).FirstOrDefault();

            return controlPanel != null;
        }

        /// <summary>
        /// Among the successful products, returns the first whose code equals the mapped collection
        /// code, or null when none matches.
        /// </summary>
        private ProductVersion GetMainProduct(IEnumerable<ActionSummary> summaries)
        {
            var succesfulProducts = summaries.Where(x => x.FinishState == FinishState.Successful)
                 .Select(x => x.Product as ProductVersion)
                .ToList();

            string currentCollectionCode = this.GetCurrentCollectionCode(succesfulProducts);

            return succesfulProducts.Where(x => x.Code == currentCollectionCode).FirstOrDefault();
        }

        /// <summary>
        /// Logs the final action through the runtime service client; the handlers call it only
        /// after their action step has run.
        /// </summary>
        private void TrackFinalAction(string actionName)
        {
            RuntimeServiceClient.Instance.LogFinalAction(actionName);
        }
    }
}
