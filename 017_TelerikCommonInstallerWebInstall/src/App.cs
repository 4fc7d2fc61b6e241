/*
 * Application subclass that gives the shared installer base its settings and factories. The
 * product name is fixed, the collection code and URL scheme come from app settings, and the main
 * window and every dialog are built through DialogFactory.Instance. At startup it first runs the
 * base startup and then turns off persistent WinINet cookies for the process. The Startup handler
 * declared in App.xaml passes the command-line arguments to ProcessArgs. The base class drives the
 * flow through these overrides, so this class holds no other logic.
 */
using Microsoft.Practices.Unity;
using System;
using System.Runtime.InteropServices;
using Telerik.CommonInstaller.UI.Navigation;

namespace Telerik.CommonInstaller.WebInstaller
{
    using System.Collections.Generic;
    using System.Configuration;
    using System.Windows;
    using Application.Helpers;
    using InstallerUIBase;
    using InstallerUIBase.Dialogs;
    using WebInstaller.Helpers;

    public partial class App
    {
        /// <summary>
        /// Cached value of the CurrentCollection app setting, filled the first time CollectionCode
        /// is read.
        /// </summary>
        private string collectionCode;
        private string appSchemeName;
        private const int INTERNET_OPTION_SUPPRESS_BEHAVIOR = 81;
        private const int INTERNET_SUPPRESS_COOKIE_PERSIST = 3;

        [DllImport(@"wininet.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint =
            @"InternetSetOption")]
        public static extern bool InternetSetOption(int hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);


        protected override string TelerikInstallerProductName => "Contoso Trial Installer";

        protected override string CollectionCode
        {
            get
            {
                // Null and empty both trigger a lookup, so a missing or blank setting is read
                // again on every access.
                if (string.IsNullOrEmpty(this.collectionCode))
                {
                    this.collectionCode = ConfigurationManager.AppSettings["CurrentCollection"];
                }

                return this.collectionCode;
            }
        }

        protected override string AppSchemeName
        {
            get
            {
                // Only null triggers the lookup, so an empty ApplicationProtocol value is cached,
                // while a missing key returns null and is looked up again next time.
                if (this.appSchemeName == null)
                {
                    this.appSchemeName = ConfigurationManager.AppSettings["ApplicationProtocol"];
                }

                return this.appSchemeName;
            }
        }

        protected override string AppSchemeTitle => "Contoso Trial Installer Protocol";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            SuppressCookiePersistence();
        }

        protected override Window CreateMainWindow()
        {
            return new MainWindow();
        }

        protected override DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, options);
        }

        protected override DialogBase CreateConnectivityTroubleshootingDialog(string title)
        {
            return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title);
        }
        
        protected override DialogBase CreateConnectivityTroubleshootingDialog(string title, string message, string url)
        {
            return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title, message, url);
        }

        protected override Window CreateApplicationDeprecatedDialog()
        {
            return DialogFactory.Instance.CreateApplicationDeprecatedDialog();
        }

        protected override Window CreateApplicationErrorDialog(Exception e)
        {
            return DialogFactory.Instance.CreateApplicationErrorReporter(e);
        }

        protected override Window CreateNoInternetConnectionDialog()
        {
            return DialogFactory.Instance.CreateNoInternetConnectionDialog(this.TelerikInstallerProductName);
        }

        protected override string GetApplicationPath()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().Location;
        }

        private static void SuppressCookiePersistence()
        {
            // InternetSetOption reads a 4-byte integer from this buffer, and the finally block
            // frees it whether or not the call succeeds.
            var lpBuffer = Marshal.AllocHGlobal(4);
            try
            {
                Marshal.WriteInt32(lpBuffer, INTERNET_SUPPRESS_COOKIE_PERSIST);
                // A zero handle applies the option to the whole process rather than to one
                // connection. The return value is ignored and any exception is swallowed, so
                // startup continues either way.
                InternetSetOption(0, INTERNET_OPTION_SUPPRESS_BEHAVIOR, lpBuffer, 4);
            }
            catch
            {
            }
            finally
            {
                Marshal.FreeHGlobal(lpBuffer);
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.ProcessArgs(e.Args);
        }
    }
}
