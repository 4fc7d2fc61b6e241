/*
 * Opens links through BrowserService and checks that a web address reaches the default browser
 * recorded in the registry, while any other address is refused with a message. It also builds the
 * thank-you and uninstall pages chosen after an installation. It runs a post-install process.
 * Browser and process are both recorders: shell scripts that append their arguments to a text file
 * next to them, which the tests poll for because the processes run on their own. Each test
 * instance works in its own temporary folder, created with a bin subfolder and deleted with
 * everything in it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions.PostInstallActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P018
{
    // Links opened for the user: Process.Start(url) finds no handler on this machine's Mono (README), so the URL goes
    // to the user's default browser as Windows records it in the (Mono) registry, here a script that records what it
    // is given; an address that is no web address is refused with a message. The thank-you page after an
    // installation names the installed products. A post-install process starts from the install location.
    [Collection(ServicesStandIn.Collection)]
    public sealed class LinksTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps recorders of different tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "links-" + Guid.NewGuid().ToString("N"));

        public LinksTests()
        {
            // bin is where the post-install process is looked for, relative to its install
            // location.
            Directory.CreateDirectory(Path.Combine(this.folder, "bin"));
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        /// <summary>
        /// Writes a shell script that appends its arguments to its own path plus .txt, then makes
        /// it executable. It waits for chmod so that the script can run as soon as it is returned.
        /// </summary>
        private string Recorder(string name)
        {
            string script = Path.Combine(this.folder, name);
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" >> \"" + script + ".txt\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }

        [Fact]
        public void AUrlOpensInTheDefaultBrowserAnythingElseIsRefusedAndTheThankYouPageNamesTheProducts()
        {
            string browser = this.Recorder("browser");
            // Makes http's user choice point to the RecorderURL ProgId, whose open command is set
            // next.
            Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice").SetValue("ProgId", "RecorderURL");
            // The command's default value runs the recorder with %1 in place of the URL.
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Classes\RecorderURL\shell\open\command").SetValue(null, "\"" + browser + "\" \"%1\"");
            var messages = new List<string>();
            MessageService.Instance.MessageRequested += (s, e) => messages.Add(e.Title + ": " + e.Message);

            Assert.True(BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.SupportUri));
            // An address that is not a web address returns false and raises one message, with the
            // expected title and text.
            Assert.False(BrowserService.Instance.TryOpenUrl("file:///etc/passwd"));

            Assert.Equal(new[] { "Failed to start browser: Failed to start browser for url:" + Environment.NewLine + "file:///etc/passwd" }, messages);
            // The browser runs as a separate process, so its record file may appear late.
            Assert.True(Catalogue.Eventually(() => File.Exists(browser + ".txt")));
            // Only the URL is expected as the browser's argument.
            Assert.Equal(TelerikWebsiteLinks.Instance.SupportUri, File.ReadAllText(browser + ".txt").Trim());

            // A custom InstallUrlGRID link gives GRID its own thank-you page.
            TelerikWebsiteLinks.Instance.AddCustomLinks(new Dictionary<string, string> { { "InstallUrlGRID", "http://thanks.example/grid" } });
            var grid = new InstallFinishedUrlBuilder.ProductVersion { ProductCode = "GRID", Version = "2.0.0", License = LicenseType.Free };
            var charts = new InstallFinishedUrlBuilder.ProductVersion { ProductCode = "CHARTS", Version = "5.0.0", License = LicenseType.Trial };
            var controlPanel = new InstallFinishedUrlBuilder.ProductVersion { ProductCode = "CP", Version = "9.0.0", License = LicenseType.Free };
            var selector = new FinishUrlSelector();

            // With GRID and CP, GRID's own page is chosen. Codes, versions and licence values are
            // joined with ^., in the same order, cfg is empty, and the user id goes in as
            // telerikid. The whole query is escaped into p.
            Assert.Equal("http://thanks.example/grid?p=" + Uri.EscapeDataString("code=GRID^.,CP&version=2.0.0^.,9.0.0&lt=3^.,3&cfg=&telerikid=u-18"),
                InstallFinishedUrlBuilder.BuildUrl(selector.SelectInstallUrl(new[] { grid, controlPanel }), new[] { grid, controlPanel }, "u-18"));
            // Two products without a page of their own get the multiple-products page.
            Assert.Equal(TelerikWebsiteLinks.Instance.MultipleProductsInstallUrl, selector.SelectInstallUrl(new[] { grid, charts }));
            Assert.Equal(TelerikWebsiteLinks.Instance.UninstallUrl, selector.SelectUninstallUrl(new[] { charts }));
            // Choosing an uninstall page for no products throws.
            Assert.Throws<InvalidOperationException>(() => selector.SelectUninstallUrl(new InstallFinishedUrlBuilder.ProductVersion[0]));
        }

        [Fact]
        public void APostInstallProcessStartsFromTheInstallLocationWithItsFieldsArguments()
        {
            string process = this.Recorder(Path.Combine("bin", "launch"));
            // The field's install location is the test folder, so Directory bin resolves to the
            // recorder's folder.
            var location = new InstallLocationField(new InstallLocationFieldInfo { TargetProperty = "INSTALLDIR" }) { InstallLocation = this.folder };
            var arguments = new SelectionField(new SelectionInputFieldInfo { SelectionProperty = "OPENDEMOS" });
            var info = new StartProcessActionInfo { Id = "launch", Title = "Starting the demos", Directory = "bin", ProcessFileName = "launch", CreateNoWindow = true, WindowStyle = "Hidden" };

            new StartProcessAction(info, arguments, location).Execute();

            Assert.True(Catalogue.Eventually(() => File.Exists(process + ".txt")));
            // The selection field is expected to pass OPENDEMOS=Yes as the process's argument.
            Assert.Equal("OPENDEMOS=Yes", File.ReadAllText(process + ".txt").Trim());
        }
    }
}
