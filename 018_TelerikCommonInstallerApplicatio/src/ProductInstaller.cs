/*
 * Turns an IInstallable product into ordered lists of operation start infos and queues each list
 * as one sequence on a shared OperationManager. The public Install, Modify, Repair and Uninstall
 * methods each gather operations through private Get* methods. Those methods pick packages through
 * PackageFiltrator, or from the product's InstallInfo directly, and check the
 * InstallationStateCache. The Create* factories then build download, MSI/EXE install, repair,
 * uninstall, feedback and post-install start infos. The factories give each start info a title, a
 * tracking tag and DialogHandler callbacks. Helpers are created lazily and shared through the
 * singleton Instance, so every caller works against the same cache, filtrator and operation
 * manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.PostInstallActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;
using Telerik.CommonInstaller.Detection;
using Telerik.CommonInstaller.Operations;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.CommonInstaller.Operations.Installation.Exe;
using Telerik.CommonInstaller.Operations.Installation.Msi;
using Telerik.CommonInstaller.Operations.MeasuredOperations;
using Telerik.OperationFramework;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Application
{
    /// <summary>
    /// Singleton: the constructor is private, so all callers go through Instance and share its
    /// operation manager, detection cache and dialog handler.
    /// </summary>
    public class ProductInstaller
    {
        /// <summary>
        /// Created during type initialization, so the OperationManager, the detection cache and the
        /// DialogHandler already exist on first access.
        /// </summary>
        public static readonly ProductInstaller Instance = new ProductInstaller();

        /// <summary>
        /// Every public entry point queues its sequence here, so install, modify, repair and
        /// uninstall requests all share one manager.
        /// </summary>
        private readonly OperationManager operationManager;
        /// <summary>
        /// Stays null until the first upgrade or uninstall-all lookup reads UpgradeHelper, which
        /// creates it on demand.
        /// </summary>
        private RelatedInstallationsDetector upgradeHelper;
        /// <summary>
        /// The same cache instance is handed to the package filtrator and also queried directly to
        /// skip NotInstalled packages, so both see the same detection results.
        /// </summary>
        private InstallationStateCache installationStateDetector;
        /// <summary>
        /// Created on first use by PackageFiltrator, where it is wired to the shared detection
        /// cache.
        /// </summary>
        private IInstallPackageFiltrator packageFiltrator;

        /// <summary>
        /// Each format takes the installer or item name as {0}; for an installer named "X",
        /// InstallFormatString yields "Installing X".
        /// </summary>
        private const string InstallFormatString = "Installing {0}";
        private const string RepairFormatString = "Repairing {0}";
        private const string UninstallFormatString = "Uninstalling {0}";
        private const string ModifyFormatString = "Changing {0}";
        private const string DownloadFormatString = "Downloading {0}";
        private const string SendingFeedbackFormatString = "Sending feedback about {0}";

        private ProductInstaller()
        {
            this.operationManager = new OperationManager();
            // caches the detection results for the products
            this.installationStateDetector = new InstallationStateCache();
            this.DialogHandler = new DialogHandler();
        }

        /// <summary>
        /// Its callbacks are passed into every download and installer start info, so all dialogs
        /// and retry prompts raised during queued operations go through this one handler.
        /// </summary>
        public DialogHandler DialogHandler { get; private set; }

        private RelatedInstallationsDetector UpgradeHelper
        {
            get
            {
                if (this.upgradeHelper == null)
                {
                    this.upgradeHelper = new RelatedInstallationsDetector();
                }
                return this.upgradeHelper;
            }
        }

        private IInstallPackageFiltrator PackageFiltrator
        {
            get
            {
                if (this.packageFiltrator == null)
                {
                    // Passes the shared installationStateDetector rather than a new cache, keeping
                    // filtering decisions consistent with the state checks made in this class.
                    this.packageFiltrator = new InstallPackageFiltrator(FieldRepository.Instance, new PrerequisitesHelper(), this.installationStateDetector);
                }
                return this.packageFiltrator;
            }
        }

        /// <summary>
        /// Builds upgrade, download, install and post-install operations and queues them as one
        /// sequence. When isTrialToDevUpdate is true, related installations of every package in the
        /// product are considered for removal, not only the packages that the filtrator selects for
        /// install.
        /// </summary>
        public IOperationSequenceCookie InstallProduct(IInstallable product, bool isTrialToDevUpdate = false)
        {
            List<OperationStartInfoBase> installOperations = new List<OperationStartInfoBase>();
            installOperations.AddRange(this.GetProductInstallOperations(product, isTrialToDevUpdate));

            IOperationInfoDependencies installationOperationDependencies = new OperationInfoDependencies(installOperations);
            // An empty operation list is treated as an error rather than an empty sequence; the
            // message lists installer names and, for a ProductVersion, its version.
            if (installationOperationDependencies.Count == 0)
            {
                throw new ArgumentException(GetMissingOperationsErrorMessage(product, "Missing install operations"));
            }

            return this.operationManager.QueueSequence(installationOperationDependencies);
        }

        /// <summary>
        /// Removals are added before additions, so packages dropped during the modify come first in
        /// the list handed to the dependency wrapper.
        /// </summary>
        public IOperationSequenceCookie ModifyProduct(IInstallable product)
        {
            List<OperationStartInfoBase> modifyOperations = new List<OperationStartInfoBase>();
            modifyOperations.AddRange(this.GetProductRemoveWhenModifyOperations(product));
            modifyOperations.AddRange(this.GetProductModifyOperations(product));

            // If no packages must be modified there is no point in trying to modify the installation.
            if (!modifyOperations.Any())
            {
                // Unlike the other entry points, this returns null instead of throwing, so callers
                // must handle a null cookie when nothing changed.
                return null;
            }

            IOperationInfoDependencies modifyOperationDependencies = new OperationInfoDependencies(modifyOperations);
            return this.operationManager.QueueSequence(modifyOperationDependencies);
        }

        /// <summary>
        /// Only MSI packages with a Telerik website download source yield repair operations; any
        /// other product ends with an ArgumentException here.
        /// </summary>
        public IOperationSequenceCookie RepairProduct(IInstallable product)
        {
            List<OperationStartInfoBase> repairOperations = new List<OperationStartInfoBase>();
            repairOperations.AddRange(this.GetProductRepairOperations(product));

            IOperationInfoDependencies repairationOperationDependencies = new OperationInfoDependencies(repairOperations);
            if (repairationOperationDependencies.Count == 0)
            {
                throw new ArgumentException(GetMissingOperationsErrorMessage(product, "Missing repair operations"));
            }
            return this.operationManager.QueueSequence(repairationOperationDependencies);
        }

        /// <summary>
        /// Uninstalls every package of the product that the cache reports as installed, unfiltered;
        /// non-MSI installed packages make CreateUninstallOperation throw while the list is built.
        /// </summary>
        public IOperationSequenceCookie UninstallProduct(IInstallable product)
        {
            List<OperationStartInfoBase> uninstallOperations = new List<OperationStartInfoBase>();
            uninstallOperations.AddRange(this.GetProductUninstallOperations(product));

            IOperationInfoDependencies uninstallationOperationDependencies = new OperationInfoDependencies(uninstallOperations);
            if (uninstallationOperationDependencies.Count == 0)
            {
                throw new ArgumentException(GetMissingOperationsErrorMessage(product, "Missing uninstall operations"));
            }

            return this.operationManager.QueueSequence(uninstallationOperationDependencies);
        }

        /// <summary>
        /// The iterator from GetProductUninstallAllVersionsOperations runs only when AddRange
        /// enumerates it, so the related-installation lookups happen at that point.
        /// </summary>
        public IOperationSequenceCookie UninstallAllProductVersions(IInstallable product)
        {
            List<OperationStartInfoBase> uninstallOperations = new List<OperationStartInfoBase>();
            uninstallOperations.AddRange(this.GetProductUninstallAllVersionsOperations(product));

            IOperationInfoDependencies uninstallationOperationDependencies = new OperationInfoDependencies(uninstallOperations);
            if (uninstallationOperationDependencies.Count == 0)
            {
                throw new ArgumentException(GetMissingOperationsErrorMessage(product, "Missing uninstall all operations"));
            }

            return this.operationManager.QueueSequence(uninstallationOperationDependencies);
        }

        /// <summary>
        /// Produces "&lt;pattern&gt; &lt;names&gt; &lt;version&gt;"; for installers A and B in
        /// version 1.2 this gives "Missing install operations A, B 1.2", and a non-ProductVersion
        /// product leaves a trailing space.
        /// </summary>
        private string GetMissingOperationsErrorMessage(IInstallable product, string errorPattern)
        {
            var packagesInvolved = String.Join(", ", product.InstallInfo.InstallPackages.Select(p => p.Installer.Name).ToArray());
            var productVersion = product as ProductVersion;
            var productVersionString = productVersion != null ? productVersion.Version.ToString() : String.Empty;
            return String.Format("{0} {1} {2}", errorPattern, packagesInvolved, productVersionString);
        }

        /// <summary>
        /// Order in the result is upgrade uninstalls for all packages first, then per package its
        /// download/install operations followed by its post-install actions.
        /// </summary>
        private IList<OperationStartInfoBase> GetProductInstallOperations(IInstallable product, bool isTrialToDevUpdate)
        {
            var operations = new List<OperationStartInfoBase>();
            // The filtered packages drive the download and install steps in both branches below;
            // only the upgrade step can widen to all packages.
            IEnumerable<IInstallPackage> packagesToBeInstalled = this.PackageFiltrator.GetProductPackagesToBeInstalled(product);
            if (isTrialToDevUpdate)
            {
                operations.AddRange(this.GetUpgradeOperations(product.InstallInfo.InstallPackages));
            }
            else
            {
                operations.AddRange(this.GetUpgradeOperations(packagesToBeInstalled));
            }

            // A package whose source is neither a recognised download kind nor a file gets no
            // install operations, yet its post-install actions are still appended.
            foreach (IInstallPackage installPackage in packagesToBeInstalled)
            {
                if (installPackage.SourceInfo is DownloadSourceInfo)
                {
                    var downloadSourceInfo = (DownloadSourceInfo)installPackage.SourceInfo;

                    if (downloadSourceInfo.Kind is TelerikWebsiteDownloadSourceKind)
                    {
                        operations.AddRange(this.GetInstallOperationsForTelerikProduct(installPackage.Installer, downloadSourceInfo));
                    }
                    else if (downloadSourceInfo.Kind is UriDownloadSourceKind)
                    {
                        operations.AddRange(this.GetInstallOperationsForNonTelerikProduct(installPackage.Installer, downloadSourceInfo));
                    }
                }
                else if (installPackage.SourceInfo is FileSourceInfo)
                {
                    var fileSourceInfo = (FileSourceInfo)installPackage.SourceInfo;

                    operations.AddRange(this.GetCommandLineExecutionInstallationOperations(installPackage.Installer, fileSourceInfo));
                }

                // add post-install tasks for all installed packages
                foreach (IPostInstallAction action in this.GetPostInstallOperations(installPackage.Installer))
                {
                    // Each action is wrapped in its own error-ignoring action operation.
                    OperationStartInfoBase operation = this.CreatePostInstallOperation(action);
                    operations.Add(operation);
                }
            }

            return operations;
        }

        /// <summary>
        /// Concatenates the upgrade-uninstall operations of each package in the order given;
        /// packages that are not MSI contribute nothing.
        /// </summary>
        private IList<OperationStartInfoBase> GetUpgradeOperations(IEnumerable<IInstallPackage> packages)
        {
            var operations = new List<OperationStartInfoBase>();

            foreach (IInstallPackage package in packages)
            {
                operations.AddRange(this.GetPackageUpgradeOperations(package.Installer));
            }

            return operations;
        }

        /// <summary>
        /// Only packages with download sources are handled; file-sourced packages selected for
        /// modify produce no operations here.
        /// </summary>
        private IList<OperationStartInfoBase> GetProductModifyOperations(IInstallable product)
        {
            var operations = new List<OperationStartInfoBase>();

            foreach (IInstallPackage package in this.PackageFiltrator.GetProductPackagesToBeModified(product))
            {
                if (package.SourceInfo is DownloadSourceInfo)
                {
                    var downloadSourceInfo = (DownloadSourceInfo)package.SourceInfo;

                    if (downloadSourceInfo.Kind is TelerikWebsiteDownloadSourceKind)
                    {
                        // Passing isModify as true makes the MSI title use "Changing" and creates
                        // the measuring helper with false.
                        operations.AddRange(this.GetInstallOperationsForTelerikProduct(package.Installer, downloadSourceInfo, true));
                    }
                    else if (downloadSourceInfo.Kind is UriDownloadSourceKind)
                    {
                        operations.AddRange(this.GetInstallOperationsForNonTelerikProduct(package.Installer, downloadSourceInfo));
                    }
                }
            }

            return operations;
        }

        /// <summary>
        /// Packages the filtrator marks for removal are skipped when the cache reports them
        /// NotInstalled, avoiding uninstall operations for absent products.
        /// </summary>
        private IList<OperationStartInfoBase> GetProductRemoveWhenModifyOperations(IInstallable product)
        {
            var operations = new List<OperationStartInfoBase>();
            foreach (IInstallPackage package in this.PackageFiltrator.GetProductPackagesToBeRemovedDuringModify(product))
            {
                if (this.installationStateDetector.GetInstallationState(package.Installer) != InstallationState.NotInstalled)
                {
                    operations.Add(this.CreateUninstallOperation(package.Installer, true));
                }
            }

            return operations;
        }

        /// <summary>
        /// Repairs are built only for Telerik website downloads; URI and file sources are silently
        /// skipped.
        /// </summary>
        private IList<OperationStartInfoBase> GetProductRepairOperations(IInstallable product)
        {
            var operations = new List<OperationStartInfoBase>();
            foreach (IInstallPackage package in this.PackageFiltrator.GetProductPackagesToBeRepaired(product))
            {
                if (package.SourceInfo is DownloadSourceInfo)
                {
                    var downloadSourceInfo = (DownloadSourceInfo)package.SourceInfo;

                    if (downloadSourceInfo.Kind is TelerikWebsiteDownloadSourceKind)
                    {
                        operations.AddRange(this.GetRepairOperations(package.Installer, downloadSourceInfo));
                    }
                }
            }

            return operations;
        }

        /// <summary>
        /// Lazy iterator that yields uninstall operations only for MSI installers, and only for
        /// related installations whose relation is ConflictingVersion or Identical; other relations
        /// are left installed.
        /// </summary>
        private IEnumerable<OperationStartInfoBase> GetPackageUpgradeOperations(IInstallerInfo installer)
        {
            if (installer is IMsiInstallerInfo)
            {
                IMsiInstallerInfo msiInstaller = installer as IMsiInstallerInfo;
                IList<RelatedInstaller> relatedInstallersToUninstall = this.UpgradeHelper.GetRelatedInstallations(msiInstaller);
                bool isConflictingVersion, isSameVersion;
                foreach (RelatedInstaller installerToUninstall in relatedInstallersToUninstall)
                {
                    isConflictingVersion = installerToUninstall.Relation == InstallerRelation.ConflictingVersion;
                    isSameVersion = installerToUninstall.Relation == InstallerRelation.Identical;
                    if (isConflictingVersion || isSameVersion)
                    {
                        yield return this.CreateUninstallOperation(installerToUninstall.Installer, true);
                    }
                }
            }
        }

        /// <summary>
        /// Uses InstallInfo.InstallPackages directly instead of the filtrator; the installed-state
        /// check is the only filter.
        /// </summary>
        private IList<OperationStartInfoBase> GetProductUninstallOperations(IInstallable product)
        {
            var operations = new List<OperationStartInfoBase>();

            foreach (IInstallPackage package in product.InstallInfo.InstallPackages)
            {
                if (this.installationStateDetector.GetInstallationState(package.Installer) != InstallationState.NotInstalled)
                {
                    operations.Add(this.CreateUninstallOperation(package.Installer, true));
                }
            }

            return operations;
        }

        /// <summary>
        /// Unlike GetPackageUpgradeOperations, every related installation is removed whatever its
        /// relation, and all removals are tagged as Telerik products.
        /// </summary>
        private IEnumerable<OperationStartInfoBase> GetProductUninstallAllVersionsOperations(IInstallable product)
        {
            foreach (var package in product.InstallInfo.InstallPackages)
            {
                // The as-cast gives null for a non-MSI installer, and that null is passed on to
                // GetRelatedInstallations unchanged.
                IMsiInstallerInfo msiInstaller = package.Installer as IMsiInstallerInfo;
                IEnumerable<RelatedInstaller> relatedInstallersToUninstall = this.UpgradeHelper.GetRelatedInstallations(msiInstaller);
                foreach (var installerToUninstall in relatedInstallersToUninstall)
                {
                    yield return this.CreateUninstallOperation(installerToUninstall.Installer, true);
                }
            }
        }

        /// <summary>
        /// Yields exactly two operations: a byte-range download into the shared download directory,
        /// then a measured MSI install of that downloaded file.
        /// </summary>
        private IEnumerable<OperationStartInfoBase> GetInstallOperationsForTelerikProduct(IInstallerInfo installerInfo, DownloadSourceInfo downloadInfo, bool isModify = false)
        {
            var downloadSource = (TelerikWebsiteDownloadSourceKind)downloadInfo.Kind;
            string productDownloadFilePath = Path.Combine(InstallationHelper.Instance.DownloadDir, downloadInfo.TargetFileName);
            // The primary location is requested as soon as this iterator is enumerated, while the
            // unsecure location is wrapped in a delegate and fetched only if CDNMirrorInfo invokes
            // it.
            string mirrorUri = RuntimeServiceClient.Instance.GetFileLocation(downloadSource.File);
            var getMirrorNoQueryUri = new Func<string>(() => RuntimeServiceClient.Instance.GetUnsecureFileLocation(downloadSource.File));

            var mirrorInfo = new CDNMirrorInfo(mirrorUri, getMirrorNoQueryUri);
            yield return this.CreateByteRangeDownloadOperation(installerInfo.Name, mirrorInfo, productDownloadFilePath, downloadInfo.RequiredSpaceInBytes, downloadSource.File);
            yield return this.CreateMeasuredInstallOperationNew(downloadSource, installerInfo, productDownloadFilePath, isModify, true);
        }

        /// <summary>
        /// Same download setup as GetInstallOperationsForTelerikProduct, but the second operation
        /// is a measured MSI repair instead of an install.
        /// </summary>
        private IEnumerable<OperationStartInfoBase> GetRepairOperations(IInstallerInfo installerInfo, DownloadSourceInfo downloadInfo)
        {
            var downloadSource = (TelerikWebsiteDownloadSourceKind)downloadInfo.Kind;
            string productDownloadFilePath = Path.Combine(InstallationHelper.Instance.DownloadDir, downloadInfo.TargetFileName);
            string mirrorUri = RuntimeServiceClient.Instance.GetFileLocation(downloadSource.File);
            var getMirrorNoQueryUri = new Func<string>(() => RuntimeServiceClient.Instance.GetUnsecureFileLocation(downloadSource.File));

            var mirrorInfo = new CDNMirrorInfo(mirrorUri, getMirrorNoQueryUri);
            yield return this.CreateByteRangeDownloadOperation(installerInfo.Name, mirrorInfo, productDownloadFilePath, downloadInfo.RequiredSpaceInBytes, downloadSource.File);
            yield return this.CreateMeasuredRepairOperationNew(downloadSource, installerInfo, productDownloadFilePath, true);
        }

        /// <summary>
        /// Yields three operations: a plain download from the single configured URI, an unmeasured
        /// install tagged as non-Telerik, then a metrics feedback operation.
        /// </summary>
        private IEnumerable<OperationStartInfoBase> GetInstallOperationsForNonTelerikProduct(IInstallerInfo installerInfo, DownloadSourceInfo downloadInfo)
        {
            var downloadSource = downloadInfo.Kind as UriDownloadSourceKind;
            string downloadedFileName = downloadInfo.TargetFileName;
            string downloadFilePath = Path.Combine(InstallationHelper.Instance.DownloadDir, downloadedFileName);
            List<IDownloadMirrorInfo> mirrors = new List<IDownloadMirrorInfo>()
                {
                    new DownloadMirrorInfo(downloadSource.Uri, null, null, 0)
                };

            // The final false marks the download tag as a non-Telerik product.
            yield return this.CreateDownloadOperation(installerInfo.Name, mirrors, downloadFilePath, downloadInfo.RequiredSpaceInBytes, false);
            yield return this.CreateInstallOperation(installerInfo, downloadFilePath, false, false);
            yield return this.CreateSuccessfulInstallFeedbackOperation(installerInfo);
        }

        /// <summary>
        /// The file already exists locally, so no download step precedes the install; the feedback
        /// operation still follows it.
        /// </summary>
        private IEnumerable<OperationStartInfoBase> GetCommandLineExecutionInstallationOperations(IInstallerInfo installerInfo, FileSourceInfo fileSourceInfo)
        {
            yield return this.CreateInstallOperation(installerInfo, fileSourceInfo.FilePath, false, false);

            yield return this.CreateSuccessfulInstallFeedbackOperation(installerInfo);
        }

        /// <summary>
        /// A null PostInstallActions list yields an empty result; the foreach casts each entry to
        /// StartProcessActionInfo before the factory turns it into an executable action.
        /// </summary>
        private IList<IPostInstallAction> GetPostInstallOperations(IInstallerInfo installerInfo)
        {
            var operations = new List<IPostInstallAction>();

            if (installerInfo.PostInstallActions != null)
            {
                foreach (StartProcessActionInfo postInstallerAction in installerInfo.PostInstallActions)
                {
                    var postInstallAction = PostInstallActionFactory.CreatePostInstallAction(postInstallerAction, installerInfo);
                    operations.Add(postInstallAction);
                }
            }

            return operations;
        }

        /// <summary>
        /// Tags must be set after the start info is constructed because they copy its
        /// OperationTitle and OperationResourceName; the three setters differ only in the
        /// TrackableOperationType.
        /// </summary>
        private static void SetDownloadOperationTag(OperationStartInfoBase startInfo, bool isTelerikProduct)
        {
            startInfo.Tag = new TrackableOperationTag(
                TrackableOperationType.Download, isTelerikProduct, startInfo.OperationTitle, startInfo.OperationResourceName);
        }

        private static void SetInstallationOperationTag(OperationStartInfoBase startInfo, bool isTelerikProduct)
        {
            startInfo.Tag = new TrackableOperationTag(
                TrackableOperationType.Installation, isTelerikProduct, startInfo.OperationTitle, startInfo.OperationResourceName);
        }

        private static void SetUninstallationOperationTag(OperationStartInfoBase startInfo, bool isTelerikProduct)
        {
            startInfo.Tag = new TrackableOperationTag(
                TrackableOperationType.Uninstallation, isTelerikProduct, startInfo.OperationTitle, startInfo.OperationResourceName);
        }

        /// <summary>
        /// Collects GetArguments from every field and joins them with SpaceSeparatedConcat; an
        /// empty list short-circuits to string.Empty.
        /// </summary>
        private static string GetAdditionalArguments(IList<IField> fieldBindings)
        {
            if (fieldBindings.Count == 0)
            {
                return string.Empty;
            }

            List<string> fieldsArguments = new List<string>();
            foreach (IField field in fieldBindings)
            {
                fieldsArguments.Add(field.GetArguments());
            }

            return fieldsArguments.SpaceSeparatedConcat();
        }

        /// <summary>
        /// Used for non-Telerik downloads; connection problems are routed to the dialog handler to
        /// decide on a retry.
        /// </summary>
        private DownloadOperationStartInfo CreateDownloadOperation(string downloadItemName, IList<IDownloadMirrorInfo> mirrors, string downloadFilePath, long fileSize, bool isTelerikProduct)
        {
            var operation = new DownloadOperationStartInfo(
                string.Format(DownloadFormatString, downloadItemName),
                downloadItemName,
                mirrors,
                downloadFilePath,
                fileSize,
                this.DialogHandler.CheckShouldRetryDownloadOnConnectionProblem);
            SetDownloadOperationTag(operation, isTelerikProduct);
            return operation;
        }

        /// <summary>
        /// Telerik CDN downloads always get a Telerik tag, and hash mismatches are routed to the
        /// dialog handler to decide on a retry.
        /// </summary>
        private ByteRangeDownloadOperationStartInfo CreateByteRangeDownloadOperation(string downloadItemName, ICdnMirrorInfo mirrorInfo, string downloadFilePath, long fileSize, DownloadOptionFile file)
        {
            var operation = new ByteRangeDownloadOperationStartInfo(
                string.Format(DownloadFormatString, downloadItemName),
                downloadItemName,
                mirrorInfo,
                downloadFilePath,
                fileSize,
                file,
                this.DialogHandler.CheckShouldRetryDownloadOnHashMismatch);
            SetDownloadOperationTag(operation, true);
            return operation;
        }

        private OperationStartInfoBase CreateInstallOperation(IInstallerInfo installer, string filePath, bool isModify, bool isTelerikProduct)
        {
            // Field arguments are computed before the type check, so GetInstallFields runs even
            // for installer types that then throw.
            string additionalCommandLineArguments = GetAdditionalArguments(FieldRepository.Instance.GetInstallFields(installer).ToList());

            if (installer is IMsiInstallerInfo)
            {
                IMsiInstallerInfo msiInstaller = installer as IMsiInstallerInfo;

                // Field arguments are appended after the installer's own arguments with one space;
                // base "/qn" plus field arguments "X=1" gives "/qn X=1", and empty field arguments
                // leave the base unchanged.
                string arguments = string.IsNullOrEmpty(additionalCommandLineArguments) ? msiInstaller.Arguments : msiInstaller.Arguments + " " + additionalCommandLineArguments;
                var operation = new MsiInstallationOperationStartInfo(
                    isModify ? string.Format(ModifyFormatString, installer.Name) : string.Format(InstallFormatString, installer.Name),
                    installer.Name,
                    filePath,
                    arguments,
                    this.DialogHandler.OnInstallerDialogRequest);

                SetInstallationOperationTag(operation, isTelerikProduct);
                return operation;
            }

            if (installer is IExeInstallerInfo)
            {
                IExeInstallerInfo exeInstaller = installer as IExeInstallerInfo;

                string arguments = string.IsNullOrEmpty(additionalCommandLineArguments) ? exeInstaller.CommandLineArguments : exeInstaller.CommandLineArguments + " " + additionalCommandLineArguments;
                // EXE installs always use the "Installing" title, even when isModify is true.
                var operation = new ExeInstallationOperationStartInfo(
                    string.Format(InstallFormatString, installer.Name),
                    installer.Name,
                    filePath,
                    arguments,
                    exeInstaller.LogFileLocations,
                    !exeInstaller.IsWindowsInstallerBased,
                    this.DialogHandler.OnInstallerDialogRequest);

                SetInstallationOperationTag(operation, isTelerikProduct);
                return operation;
            }

            // Reached for any installer that is neither MSI nor EXE.
            throw new ArgumentException("Unexpected OperationInfo type.", "installer");
        }

        /// <summary>
        /// Supports MSI only and passes the installer's own arguments without field arguments,
        /// unlike CreateInstallOperation.
        /// </summary>
        private OperationStartInfoBase CreateRepairOperation(IInstallerInfo installer, string filePath, bool isTelerikProduct)
        {
            if (installer is IMsiInstallerInfo)
            {
                IMsiInstallerInfo msiInstaller = installer as IMsiInstallerInfo;

                var operation = new MsiRepairInstallationOperationStartInfo(
                    string.Format(RepairFormatString, installer.Name),
                    installer.Name,
                    filePath,
                    msiInstaller.Arguments,
                    this.DialogHandler.OnInstallerDialogRequest);

                SetInstallationOperationTag(operation, isTelerikProduct);
                return operation;
            }

            throw new ArgumentException("Unexpected OperationInfo type.", "installer");
        }

        /// <summary>
        /// Uninstalls by MSI product code, so no installer file is needed; any non-MSI installer
        /// throws, which aborts the caller's list building.
        /// </summary>
        private OperationStartInfoBase CreateUninstallOperation(IInstallerInfo installer, bool isTelerikProduct)
        {
            if (installer is IMsiInstallerInfo)
            {
                IMsiInstallerInfo msiInstaller = installer as IMsiInstallerInfo;

                var operation = new MsiUninstallationOperationStartInfo(
                    string.Format(UninstallFormatString, msiInstaller.Name),
                    installer.Name,
                    msiInstaller.ProductCode,
                    msiInstaller.Arguments,
                    this.DialogHandler.OnInstallerDialogRequest);

                SetUninstallationOperationTag(operation, isTelerikProduct);
                return operation;
            }

            throw new ArgumentException("Unexpected OperationInfo type.", "installer");
        }

        /// <summary>
        /// Only the MSI result is wrapped; an EXE installer passes CreateInstallOperation but then
        /// throws here, so Telerik website downloads must be MSI.
        /// </summary>
        private OperationStartInfoBase CreateMeasuredInstallOperationNew(TelerikWebsiteDownloadSourceKind downloadSource, IInstallerInfo installer, string filePath, bool isModify, bool isTelerikProduct)
        {
            OperationStartInfoBase installOperationInfo = this.CreateInstallOperation(installer, filePath, isModify, isTelerikProduct);

            // wrap the installation operation into measured installation operation
            // result is measured only when added as dependency of the measuring operation
            if (installOperationInfo is MsiInstallationOperationStartInfo)
            {
                // The helper receives !isModify, so a fresh install passes true and a modify
                // passes false.
                var measuredInstallationHelper = new MeasuredInstallationHelper(downloadSource, !isModify);
                return new MeasuredMsiInstallationOperationStartInfo(installOperationInfo as MsiInstallationOperationStartInfo, measuredInstallationHelper);
            }

            throw new ArgumentException("Unexpected OperationInfo type.", "installer");
        }

        private OperationStartInfoBase CreateMeasuredRepairOperationNew(TelerikWebsiteDownloadSourceKind downloadSource, IInstallerInfo installerInfo, string filePath, bool isTelerikProduct)
        {
            OperationStartInfoBase repairOperationInfo = this.CreateRepairOperation(installerInfo, filePath, isTelerikProduct);
            if (repairOperationInfo is MsiRepairInstallationOperationStartInfo)
            {
                // Repairs always create the measuring helper with false, matching the modify case
                // of installs.
                var measuredInstallationHelper = new MeasuredInstallationHelper(downloadSource, false);
                return new MeasuredMsiRepairInstallationOperationStartInfo(repairOperationInfo as MsiRepairInstallationOperationStartInfo, measuredInstallationHelper);
            }

            throw new ArgumentException("Unexpected OperationInfo type.", "installer");
        }

        /// <summary>
        /// The action gathers environment data, adds the installer name under "Product" and reports
        /// a "ThirdPartyProductInstalled" metric when the operation runs, not when it is created.
        /// </summary>
        private OperationStartInfoBase CreateSuccessfulInstallFeedbackOperation(IInstallerInfo installerInfo)
        {
            Action processSendingFeedback = () =>
            {
                IDictionary<string, object> extraProperties = MetricsHelper.GetEnvironmentData();
                extraProperties.Add("Product", installerInfo.Name);

                RuntimeServiceClient.Instance.ReportMetricsAsync("ThirdPartyProductInstalled", extraProperties);
            };

            // The item id comes from the name's hash code, so two feedback operations for the same
            // installer name share an id.
            int operationItemId = installerInfo.Name.GetHashCode();
            var operation = new ActionOperationStartInfo(String.Format(SendingFeedbackFormatString, installerInfo.Name), processSendingFeedback, operationItemId);
            // The feedback step is optional, so its errors are ignored rather than treated as an
            // install failure.
            operation.IgnoreErrors = true; // ignore any errors

            return operation;
        }

        /// <summary>
        /// Wraps an action so it runs only when the queued operation executes; its title comes from
        /// the action itself and its item id from the action's hash code.
        /// </summary>
        private OperationStartInfoBase CreatePostInstallOperation(IPostInstallAction postInstallAction)
        {
            Action processPostInstallAction = () =>
            {
                postInstallAction.Execute();
            };

            int operationItemId = postInstallAction.GetHashCode();
            var operation = new ActionOperationStartInfo(postInstallAction.Title, processPostInstallAction, operationItemId);
            // As with feedback, failures of post-install actions are ignored by the operation.
            operation.IgnoreErrors = true;

            return operation;
        }
    }
}
