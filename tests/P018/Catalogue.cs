using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P018
{
    /// <summary>
    /// What the web services stand-in holds for the P018 jobs: the user, the "ALL" collection (the CurrentCollection
    /// of App.config) and the releases of its products, each file an MSI package of the msi.dll stand-in's format
    /// served from files/ and described by its installer metadata. The installer configuration release is listed too,
    /// so that it is found whichever test loads it first.
    /// </summary>
    public static class Catalogue
    {
        public const string Collection = "ALL";
        public const string Email = "dev@example.test";
        public const string Password = "pw";

        private const string InstallerConfiguration = @"{""ReleaseId"":""a0000000-0000-0000-0000-000000000004"",""ProductCode"":""InstallerConfiguration"",
 ""DownloadType"":""Free"",""ReleaseDate"":""2024-02-01T00:00:00Z"",""Files"":[{""Id"":""44444444-0000-0000-0000-000000000001"",""Name"":""InstallersInfo.xml""},
 {""Id"":""44444444-0000-0000-0000-000000000003"",""Name"":""ErrorClassifier.xml""}]}";

        /// <summary>Writes the collection of the given products (code and name) with the user owning the purchased ones.</summary>
        public static void Write(string[] purchased, params Release[] releases)
        {
            // The client's services are made on first use, as the programs' first calls make them (a first use from two
            // threads at once would make two).
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient.DownloadsService);
            ServicesStandIn.Write("users.json", "[{\"Id\":\"u-18\",\"Email\":\"" + Email + "\",\"Password\":\"" + Password + "\",\"Country\":13,\"Products\":[" +
                string.Join(",", purchased.Select(p => "\"" + p + "\"")) + "]}]");
            var items = releases.GroupBy(r => r.ProductCode).Select(g => "{\"ProductId\":1,\"ProductCode\":\"" + g.Key + "\",\"Name\":\"" + g.Key +
                "\",\"Type\":\"Standalone\",\"AdditionalInfo\":{\"ProductFamily\":\"UI\",\"PurchaseLink\":\"http://buy.example/" + g.Key + "\"}}");
            ServicesStandIn.Write("configurations/" + Collection + ".json", "{\"Code\":\"" + Collection + "\",\"Name\":\"All products\",\"ActivationEmailTemplates\":[\"welcome\"]," +
                "\"AdditionalInfo\":{\"InstallUrl\":\"http://thanks.example/installed\",\"SkippedReleases\":\"" +
                string.Join(";", releases.Where(r => r.Skipped).Select(r => r.ReleaseId)) + "\"},\"Items\":[" + string.Join(",", items) + "]}");
            ServicesStandIn.Write("releases.json", "[" + string.Join(",", releases.Select(r => r.Json).Concat(new[] { InstallerConfiguration })) + "]");
            if (!System.IO.File.Exists(System.IO.Path.Combine(ServicesStandIn.DataFolder, "files/InstallersInfo.xml")))
            {
                ServicesStandIn.Write("files/InstallersInfo.xml", "<InstallersInfo><Prerequisites/><RetryCount>1</RetryCount><AdditionalSoftwareList/><Packages/>" +
                    "<Installers/><InputFields/><PostInstallActions/><Detections/><GlobalFeatures/><InstallerTimeEstimates/></InstallersInfo>");
            }
        }

        /// <summary>The control panel's products as its products page reads them: signed in, a session started, the collection read.</summary>
        public static IList<ControlPanelItemModel> ControlPanelItems()
        {
            Assert.True(ServicesStandIn.RuntimeServiceClient.SetCurrentUser(Email, Password));
            SessionService.Instance.StartSession(Collection);
            return new ControlPanelItemModelFactory().GetControlPanelItemModels(ProductService.Instance.GetControlPanelProductCollection());
        }

        public sealed class Release
        {
            public Release(string productCode, string version, string downloadType, DateTime date, string stage = "GeneralAvailability", string upgradeCode = null)
            {
                this.ProductCode = productCode;
                this.Version = version;
                this.ReleaseId = Guid.NewGuid();
                this.FileId = Guid.NewGuid();
                this.MsiProductCode = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
                this.UpgradeCode = upgradeCode ?? "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
                this.FileName = productCode + "_" + version + "_" + this.FileId.ToString("N").Substring(0, 6) + ".msi";
                string metadata = "<Msi Name='" + productCode + "' ProductCode='" + this.MsiProductCode + "' UpgradeCode='" + this.UpgradeCode + "' VersionString='" + version +
                    "'><Prerequisites/><InputFields/><AdditionalSoftware/><PostInstallActions/></Msi>";
                this.Package = string.Join("\n", "ProductCode=" + this.MsiProductCode, "UpgradeCode=" + this.UpgradeCode, "ProductName=" + productCode,
                    "ProductVersion=" + version, "InstallLocation=" + System.IO.Path.Combine(System.IO.Path.GetTempPath(), productCode), "Features=Core") + "\n";
                ServicesStandIn.Write("files/" + this.FileName, this.Package);
                this.Md5 = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(this.Package))).Replace("-", "");
                this.Json = "{\"ReleaseId\":\"" + this.ReleaseId + "\",\"ProductCode\":\"" + productCode + "\",\"DownloadType\":\"" + downloadType + "\",\"DevelopmentStage\":\"" + stage +
                    "\",\"ReleaseDate\":\"" + date.ToString("yyyy-MM-dd") + "T00:00:00Z\",\"Version\":{\"Title\":\"" + version + "\"},\"Files\":[{\"Id\":\"" + this.FileId +
                    "\",\"Name\":\"" + this.FileName + "\",\"Hash\":\"" + this.Md5 + "\",\"Size\":" + this.Package.Length + ",\"UserData\":\"" + metadata + "\"}]}";
            }

            /// <summary>Listed among the collection's skipped releases.</summary>
            public bool Skipped { get; set; }

            public string PackagePath => System.IO.Path.Combine(ServicesStandIn.DataFolder, "files", this.FileName);

            public string ProductCode { get; }

            public string Version { get; }

            public Guid ReleaseId { get; }

            public Guid FileId { get; }

            public string MsiProductCode { get; }

            public string UpgradeCode { get; }

            public string FileName { get; }

            public string Package { get; }

            public string Md5 { get; }

            public string Json { get; }

            /// <summary>Installs the release's package straight into the msi.dll stand-in, as if installed earlier.</summary>
            public Release Installed()
            {
                new WindowsInstaller().InstallProduct(this.PackagePath, string.Empty);
                return this;
            }
        }
    }
}
