using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Tests.Services;

namespace Telerik.CommonInstaller.Tests.P015
{
    /// <summary>
    /// The control panel's products as the program loads them after the sign-in: the "CP" collection, its
    /// releases and the installer configuration at the web services stand-in, the installed products in the
    /// msi.dll stand-in's table; then the session, the product service and the item model factory, as the
    /// page view model repository joins them. UI Kit (Devtools, free) is installed; Reports (Reporting,
    /// trial) and Grid (Devtools, free) are not.
    /// </summary>
    internal static class ControlPanelServices
    {
        /// <summary>
        /// The one user LoadProducts writes and signs in. Other tests reuse it as the owner of the
        /// saved settings.
        /// </summary>
        public const string User = "cp@example.test";

        /// <summary>
        /// Static, so every LoadProducts call in the process writes into the same folder. The Guid
        /// keeps it apart from other runs' folders.
        /// </summary>
        private static readonly string MsiTable = Path.Combine(Path.GetTempPath(), "p015-msi-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Each subscription is a JSON object text. It is parsed and stored under the user's
        /// Subscriptions, so callers control expiry dates, as the sign-in redirection tests do.
        /// </summary>
        public static IList<ControlPanelItemModel> LoadProducts(params string[] subscriptions)
        {
            var client = ServicesStandIn.RuntimeServiceClient;
            ServicesStandIn.Write("users.json", JsonConvert.SerializeObject(new[]
            {
                new { Email = User, Password = "pw", Country = 13, Subscriptions = subscriptions.Select(s => JObject.Parse(s)).ToArray() }
            }));
            ServicesStandIn.Write("configurations/CP.json", JsonConvert.SerializeObject(new
            {
                Code = "CP",
                Name = "Control Panel",
                ActivationEmailTemplates = new string[0],
                AdditionalInfo = new Dictionary<string, string>(),
                Items = new[] { Product(1, "UIKIT", "UI Kit", "Devtools"), Product(2, "REPORTS", "Reports", "Reporting"), Product(3, "GRID", "Grid", "Devtools") }
            }));
            // Besides the three product releases, an InstallerConfiguration release lists
            // InstallersInfo.xml, which is written next with empty sections and a RetryCount of 1.
            ServicesStandIn.Write("releases.json", JsonConvert.SerializeObject(new[]
            {
                Release(1, "UIKIT", "UI Kit", "Free"), Release(2, "REPORTS", "Reports", "Trial"), Release(3, "GRID", "Grid", "Free"),
                new { ReleaseId = new Guid("a0000000-0000-0000-0000-000000000004"), ProductCode = "InstallerConfiguration", DownloadType = "Free",
                      DevelopmentStage = (string)null, ReleaseDate = new DateTime(2024, 2, 1), Version = (object)null,
                      Files = new object[] { new { Id = new Guid("44444444-0000-0000-0000-000000000001"), Name = "InstallersInfo.xml" } } }
            }));
            ServicesStandIn.Write("files/InstallersInfo.xml",
                "<InstallersInfo><Prerequisites/><RetryCount>1</RetryCount><AdditionalSoftwareList/><Packages/><Installers/>" +
                "<InputFields/><PostInstallActions/><Detections/><GlobalFeatures/><InstallerTimeEstimates/></InstallersInfo>");
            Directory.CreateDirectory(MsiTable);
            // The table has one tab-separated row: product code, upgrade code, name, version and
            // folder. Only UI Kit has a row, under Code(1, 1) and Code(1, 255), the codes
            // Release(1, ...) puts in its msi metadata. So UI Kit shows as installed and the other
            // two do not.
            File.WriteAllText(Path.Combine(MsiTable, "products.txt"), string.Format("{0}\t{1}\tUI Kit\t2.0.0\t{2}\t\n", Code(1, 1), Code(1, 255), MsiTable));
            Environment.SetEnvironmentVariable("MSI_STANDIN_DIR", MsiTable);

            // The order matters: the user is signed in before the session starts, and the product
            // collection is read from that session.
            client.SetCurrentUser(User, "pw");
            SessionService.Instance.StartSession("CP");
            return new ControlPanelItemModelFactory().GetControlPanelItemModels(ProductService.Instance.GetControlPanelProductCollection());
        }

        /// <summary>What the stand-in received of a kind, waiting a while for what is sent in the background.</summary>
        public static JObject Arrived(string kind, Func<JObject, bool> match)
        {
            // Up to 100 tries 100 ms apart, about ten seconds. LastOrDefault returns the latest
            // match, and null comes back only after every try misses.
            for (int i = 0; i < 100; i++)
            {
                var found = ServicesStandIn.Received(kind).LastOrDefault(match);
                if (found != null)
                {
                    return found;
                }

                Thread.Sleep(100);
            }

            return null;
        }

        private static object Product(int id, string code, string name, string family)
        {
            return new { ProductId = id, ProductCode = code, Name = name, Type = "Standalone", AdditionalInfo = new { ProductFamily = family, Description = name } };
        }

        private static object Release(int id, string code, string name, string license)
        {
            string metadata = string.Format(
                "<Msi Name=\"{0}\" ProductCode=\"{1}\" UpgradeCode=\"{2}\" VersionString=\"2.0.0\" RequiredSpaceEstimate=\"1048576\">" +
                "<Prerequisites/><InputFields/><AdditionalSoftware/><PostInstallActions/></Msi>", name, Code(id, 1), Code(id, 255));
            return new
            {
                ReleaseId = new Guid(id, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1),
                ProductCode = code,
                DownloadType = license,
                DevelopmentStage = "GeneralAvailability",
                ReleaseDate = new DateTime(2024, 3, 1),
                Version = new { Title = "2.0.0" },
                Files = new object[] { new { Id = new Guid(id, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2), Name = code.ToLowerInvariant() + ".msi", UserData = metadata } }
            };
        }

        /// <summary>
        /// For example, Code(1, 1) is {15000001-0000-0000-0000-000000000001} and Code(1, 255) is
        /// {15000001-0000-0000-0000-0000000000FF}. The "B" format adds the braces, and
        /// ToUpperInvariant makes the hex letters upper case.
        /// </summary>
        private static string Code(int product, byte last)
        {
            return new Guid(0x15000000 + product, 0, 0, 0, 0, 0, 0, 0, 0, 0, last).ToString("B").ToUpperInvariant();
        }
    }
}
