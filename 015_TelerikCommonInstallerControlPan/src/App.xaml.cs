/*
 * Application subclass that gives the shared installer base the control panel's settings and
 * factories: the product name is fixed, the collection code and URL scheme come from app settings,
 * and the main window and every dialog are built through DialogFactory.Instance. The main window
 * gets the application's Shutdown as the action that ends the program after a self-update. The
 * Startup handler declared in App.xaml passes the command-line arguments to ProcessArgs.
 */
namespace Telerik.CommonInstaller.ControlPanel
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Windows;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.ControlPanel.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs;

    public partial class App
    {
        private const string ApplicationProtocolSettingKey = "ApplicationProtocol";

        protected override string TelerikInstallerProductName => "Contoso Control Panel";

        protected override string CollectionCode => ConfigurationManager.AppSettings[Constants.CollectionCodeSettingKey];

        protected override string AppSchemeName => ConfigurationManager.AppSettings[ApplicationProtocolSettingKey];

        protected override string AppSchemeTitle => "Contoso Control Panel Protocol";

        protected override Window CreateMainWindow()
        {
            return new MainWindow(this.Shutdown);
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
            return DialogFactory.Instance.CreateApplicationErrorWindow(e);
        }

        protected override Window CreateNoInternetConnectionDialog()
        {
            return DialogFactory.Instance.CreateNoInternetConnectionDialog(this.TelerikInstallerProductName);
        }

        protected override string GetApplicationPath()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().Location;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.ProcessArgs(e.Args);
        }
    }
}
