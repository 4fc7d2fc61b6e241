using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using LicenseType = Telerik.CommonInstaller.Application.DataModel.LicenseType;

namespace Telerik.CommonInstaller.Tests.P024
{
    /// <summary>
    /// Products as the product service builds them from a release: an MSI package per product, described by
    /// its installer metadata, detected through the msi.dll stand-in; a prerequisite "Runtime" (an exe the
    /// registry does not show as installed) that the products need. The estimation services are wired as
    /// the programs' main windows register them.
    /// </summary>
    public sealed class InstallProducts : IDisposable
    {
        /// <summary>
        /// Sizes are in megabytes. Product converts PackageSizeMB and InstallSizeMB to bytes,
        /// giving 5242880 and 4194304.
        /// </summary>
        public const double PackageSizeMB = 5;
        public const double InstallSizeMB = 4;
        /// <summary>
        /// These two constants repeat the FileSize and RequiredSpaceEstimate values written in
        /// Configuration below, so they must be changed together.
        /// </summary>
        public const double RuntimeSizeMB = 2;
        public const double RuntimeInstallSizeMB = 3;

        /// <summary>
        /// The ids are cross-referenced: the Exe installer points at the runtimeInstalled
        /// detection, the package points at the installer, the prerequisite points at the package,
        /// and every product's Msi lists the prerequisite id runtime. The detection's registry key
        /// is never written here.
        /// </summary>
        private const string Configuration = @"<InstallersInfo>
  <RetryCount>1</RetryCount>
  <Detections>
    <Registry Id='runtimeInstalled'><RegistryType>LocalMachine</RegistryType><RegistryKey>SOFTWARE\Telerik\P024\Runtime</RegistryKey><RegistryValueName>Version</RegistryValueName></Registry>
  </Detections>
  <GlobalFeatures/><InputFields/><PostInstallActions/><AdditionalSoftwareList/><InstallerTimeEstimates/>
  <Installers><Exe Id='runtimeSetup' Name='Runtime' RequiredSpaceEstimate='3'><DetectionRef Id='runtimeInstalled' /></Exe></Installers>
  <Packages><Package Id='runtimePackage' InstallerRef='runtimeSetup'><DownloadInfo FileName='runtime.exe' FileSize='2' /></Package></Packages>
  <Prerequisites><Prerequisite Id='runtime' Installer='runtimePackage' /></Prerequisites>
</InstallersInfo>";

        private readonly InstallersInfo installersInfo;
        private readonly WindowsInstallerStandIn windowsInstaller = new WindowsInstallerStandIn();

        public InstallProducts()
        {
            // The products' features come from the installer configuration the service holds.
            ServicesStandIn.Write("releases.json", @"[{""ReleaseId"":""a0000000-0000-0000-0000-000000000024"",""ProductCode"":""InstallerConfiguration"",
 ""DownloadType"":""Free"",""ReleaseDate"":""2030-01-01T00:00:00Z"",""Files"":[
  {""Id"":""24000000-0000-0000-0000-000000000002"",""Name"":""InstallersInfo.xml""}]}]");
            ServicesStandIn.Write("files/InstallersInfo.xml", Configuration);
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);

            // The same XML is parsed locally because Product builds its installers from this
            // object.
            this.installersInfo = (InstallersInfo)new XmlSerializer(typeof(InstallersInfo)).Deserialize(new StringReader(Configuration));
            // Initialize runs once, before Product calls GetInstallerInfo on this object.
            this.installersInfo.Initialize();

            // One packageRetriever instance feeds both the disk-space helper and the estimation
            // retriever.
            var packageFiltrator = new InstallPackageFiltrator(FieldRepository.Instance, new PrerequisitesHelper(), new InstallationStateCache());
            var packageRetriever = new PackageRetriever(packageFiltrator);
            var diskSpaceEstimationHelper = new DiskSpaceEstimationHelper(FieldRepository.Instance, packageRetriever);
            this.DiskSpaceEstimationHelper = diskSpaceEstimationHelper;
            this.PackageEstimationRetriever = new PackageEstimationRetriever(packageRetriever, diskSpaceEstimationHelper, new PrerequisitesHelper());
        }

        public IActionDiskSpaceEstimationHelper DiskSpaceEstimationHelper { get; private set; }

        public IPackageEstimationRetriever PackageEstimationRetriever { get; private set; }

        public ProductVersion Product(string name, bool installed)
        {
            // Fresh braced, upper-case GUIDs on each call keep every product's codes distinct,
            // even when two products share a name.
            string productCode = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            string upgradeCode = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            if (installed)
            {
                File.AppendAllText(Path.Combine(this.windowsInstaller.Folder, "products.txt"),
                    string.Join("\t", productCode, upgradeCode, name, "1.0.0", Path.Combine(this.windowsInstaller.Folder, name), "") + "\n");
            }

            // RequiredSpaceEstimate is written in bytes (4 × 1024 × 1024 = 4194304), and the
            // runtime prerequisite links the product to the Exe in Configuration.
            var installer = this.installersInfo.GetInstallerInfo(
                "<Msi Name='" + name + "' ProductCode='" + productCode + "' UpgradeCode='" + upgradeCode + "' VersionString='1.0.0' RequiredSpaceEstimate='" +
                (long)(InstallSizeMB * 1024 * 1024) + "'><Prerequisites><Id>runtime</Id></Prerequisites><InputFields /></Msi>");
            var file = new DownloadOptionFile { ProductId = 1, FileId = Guid.NewGuid(), Name = name + ".msi", ReleaseId = Guid.NewGuid() };
            // The download size is 5 × 1024 × 1024 = 5242880 bytes, under a free license.
            var package = new BasicInstallPackage(installer, this.installersInfo.GetTelerikWebsiteDownloadInfo(name, file, DataModels.LicenseType.Free, (long)(PackageSizeMB * 1024 * 1024), file.Name));

            var details = new ProductDetails(name.ToUpperInvariant(), name, new Dictionary<string, string> { { "ProductGroup", "Group" } });
            // Each product is a required, generally available 1.0.0 version dated today that
            // installs all its packages; its code is the upper-cased name.
            return new ProductVersion(1, details, true, ProductType.Required, file.ReleaseId, "1.0.0", DevelopmentStage.GeneralAvailability, DateTime.Today,
                LicenseType.Free, new ProductInstallInfo(new List<IInstallPackage> { package }), PackagePolicy.InstallAll);
        }

        public static ProductCollection Collection(params ProductVersion[] products)
        {
            // Each product becomes a ProductWithVersions that holds only that version with empty
            // metadata, inside a collection named Collection.
            return ProductCollection.Create("Collection", null, new Dictionary<string, string>(),
                products.Select(p => new ProductWithVersions(p.Code, p.Name, new ProductDetails(p.Code, p.Name, new Dictionary<string, string>()), new[] { p })).ToList());
        }

        public void Dispose()
        {
            this.windowsInstaller.Dispose();
        }
    }
}
