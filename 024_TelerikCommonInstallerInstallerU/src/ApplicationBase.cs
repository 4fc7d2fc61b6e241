/*
 * Base of the installer programs' App. At start it handles the command line (a start through the
 * program's URL scheme, as the browser does after sign-in, hands over to the running copy), ties
 * the services' messages, connectivity failures and unhandled errors to the program's dialogs,
 * registers the URL scheme for the current user, and opens the session for the program's product
 * collection. Without an internet connection, or when the collection no longer supports this
 * version, the program shows why and ends; otherwise it shows the main window. ErrorOccur is
 * raised before any such dialog and MainWindowReady once the main window shows, so a splash
 * screen can close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.Exceptions;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;

namespace Telerik.CommonInstaller.InstallerUIBase
{
    public abstract class ApplicationBase : System.Windows.Application
    {
        private const string UrlSchemeKeyPathFormatString = @"Software\Classes\{0}";
        private const string UrlSchemeCommandFormatString = "\"{0}\" \"%1\"";
        private const string ConnectivityProblemTitle = "Connection Problem";

        private bool startedByUrlScheme;

        public event EventHandler MainWindowReady;

        public event EventHandler ErrorOccur;

        protected abstract string TelerikInstallerProductName { get; }

        protected abstract string CollectionCode { get; }

        protected abstract string AppSchemeName { get; }

        protected abstract string AppSchemeTitle { get; }

        protected override void OnStartup(StartupEventArgs e)
        {
            this.DispatcherUnhandledException += this.OnDispatcherUnhandledException;

            base.OnStartup(e);
            if (this.startedByUrlScheme)
            {
                return;
            }

            MessageService.Instance.MessageRequested += this.OnMessageRequested;
            RuntimeServiceClient.Instance.WebExceptionOccurred += this.OnWebExceptionOccurred;
            this.RegisterUrlScheme();

            if (!InternetConnectionChecker.CheckIsConnectedToInternet())
            {
                this.ShowErrorAndShutdown(this.CreateNoInternetConnectionDialog());
                return;
            }

            SessionService.Instance.StartSession(this.CollectionCode);
            if (this.CheckIsApplicationDeprecated())
            {
                this.ShowErrorAndShutdown(this.CreateApplicationDeprecatedDialog());
                return;
            }

            this.MainWindow = this.CreateMainWindow();
            this.MainWindow.Show();
            this.RaiseEvent(this.MainWindowReady);
        }

        /// <summary>
        /// Started with a URL of the program's scheme, this is a second copy: the running one is
        /// brought to the front and this one ends.
        /// </summary>
        protected void ProcessArgs(string[] args)
        {
            if (args.Length == 0 || string.IsNullOrEmpty(this.AppSchemeName)
                || !args[0].StartsWith(this.AppSchemeName + ":", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            this.startedByUrlScheme = true;
            ExistingApplicationInstanceHelper.TryActivateExistingInstance();
            this.Shutdown();
        }

        protected abstract Window CreateMainWindow();

        protected abstract DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options);

        protected abstract DialogBase CreateConnectivityTroubleshootingDialog(string title);

        protected abstract DialogBase CreateConnectivityTroubleshootingDialog(string title, string message, string url);

        protected abstract Window CreateApplicationDeprecatedDialog();

        protected abstract Window CreateApplicationErrorDialog(Exception e);

        protected abstract Window CreateNoInternetConnectionDialog();

        protected abstract string GetApplicationPath();

        private bool CheckIsApplicationDeprecated()
        {
            var installerCollection = SessionService.Instance.SessionInstallerCollection;
            Version minimumSupportedVersion;

            return installerCollection != null
                && Version.TryParse(installerCollection.MinimumSupportedVersion, out minimumSupportedVersion)
                && ApplicationVersionHelper.ApplicationVersion < minimumSupportedVersion;
        }

        private void RegisterUrlScheme()
        {
            if (string.IsNullOrEmpty(this.AppSchemeName))
            {
                return;
            }

            using (var schemeKey = Registry.CurrentUser.CreateSubKey(string.Format(UrlSchemeKeyPathFormatString, this.AppSchemeName)))
            {
                schemeKey.SetValue(string.Empty, "URL:" + this.AppSchemeTitle);
                schemeKey.SetValue("URL Protocol", string.Empty);

                using (var commandKey = schemeKey.CreateSubKey(@"shell\open\command"))
                {
                    commandKey.SetValue(string.Empty, string.Format(UrlSchemeCommandFormatString, this.GetApplicationPath()));
                }
            }
        }

        private void ShowErrorAndShutdown(Window dialog)
        {
            this.RaiseEvent(this.ErrorOccur);
            dialog.ShowDialog();
            this.Shutdown();
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            this.ShowErrorAndShutdown(this.CreateApplicationErrorDialog(e.Exception));
        }

        private void OnMessageRequested(object sender, MessageRequestedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
                this.CreateInstallerDialog(e.Title, e.Message, new[] { DialogOption.OK }).ShowDialog()));
        }

        /// <summary>
        /// A service call failed for lack of connection: the user may retry it.
        /// </summary>
        private void OnWebExceptionOccurred(object sender, ErrorEventArgs e)
        {
            var serviceCallException = e.Exception as IServiceCallException;
            var url = serviceCallException == null ? null : serviceCallException.Url;

            this.Dispatcher.Invoke(new Action(() =>
            {
                var dialog = string.IsNullOrEmpty(url)
                    ? this.CreateConnectivityTroubleshootingDialog(ConnectivityProblemTitle)
                    : this.CreateConnectivityTroubleshootingDialog(ConnectivityProblemTitle, e.Exception.Message, url);

                e.ShouldRetry = dialog.ShowDialog() == DialogOption.Retry;
            }));
        }

        private void RaiseEvent(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
