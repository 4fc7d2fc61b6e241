using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Interfaces;
using LicenseType = Telerik.CommonInstaller.Application.DataModel.LicenseType;
using Release = Telerik.CommonInstaller.Tests.P018.Catalogue.Release;

namespace Telerik.CommonInstaller.Tests.P018
{
    /// <summary>
    /// A product whose installer takes input fields (install location, features, SQL Server): its metadata names the
    /// fields of an installer configuration, made into the product as the product service makes a release into one.
    /// The configuration is read here rather than from the service, which loads its configuration once per test run.
    /// </summary>
    public static class Configured
    {
        public const string Fields = "<Id>location</Id><Id>features</Id><Id>database</Id>";

        private const string Configuration = @"<InstallersInfo><RetryCount>1</RetryCount>
  <InputFields>
    <InstallLocationInput Id='location' TargetProperty='INSTALLDIR' />
    <FeatureSetInput Id='features'><FeatureSet><Feature FeatureId='Core' /><Feature FeatureId='Docs' ShouldPreselect='false' /></FeatureSet></FeatureSetInput>
    <SqlServerInput Id='database' ServerAddressProperty='DBSERVER' ServerFoundProperty='DBFOUND' ValidationErrorMessage='The demos need a SQL Server.' />
  </InputFields>
  <Prerequisites/><AdditionalSoftwareList/><Packages/><Installers/><PostInstallActions/><Detections/><GlobalFeatures/><InstallerTimeEstimates/>
</InstallersInfo>";

        public static ProductVersion Product(Release release)
        {
            // Detection reports to the service client, which the programs initialize as they start.
            GC.KeepAlive(Services.ServicesStandIn.RuntimeServiceClient);
            var configuration = (InstallersInfo)new XmlSerializer(typeof(InstallersInfo)).Deserialize(new StringReader(Configuration));
            configuration.Initialize();
            var file = new DownloadOptionFile { ProductId = 1, FileId = release.FileId, Name = release.FileName, Hash = release.Md5, ReleaseId = release.ReleaseId };
            var package = new BasicInstallPackage(configuration.GetInstallerInfo(release.Metadata),
                configuration.GetTelerikWebsiteDownloadInfo(release.ProductCode, file, DataModels.LicenseType.Free, release.Package.Length, release.FileName));
            var product = new ProductVersion(1, new ProductDetails(release.ProductCode, release.ProductCode, new Dictionary<string, string>()), true, ProductType.Standalone,
                release.ReleaseId, release.Version, DevelopmentStage.GeneralAvailability, DateTime.Today, LicenseType.Free, new ProductInstallInfo(new List<IInstallPackage> { package }),
                PackagePolicy.InstallAll);
            return product;
        }
    }
}
