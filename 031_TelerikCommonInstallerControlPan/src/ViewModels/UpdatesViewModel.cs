/*
 * Supplies the updates window with update rows and with a command that launches the installed
 * Control Panel executable. The rows are read once, in the constructor, from an UpdatesChecker,
 * and each version text is combined with its launch date. The command reads the executable path
 * from the registry. It starts that program unless the path is empty or points at the program that
 * is already running this code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.ViewModels
{
    class UpdatesViewModel
    {
        /// <summary>
        /// The full key path, including the hive name, as Registry.GetValue expects it.
        /// </summary>
        private const string InstalledAppRegistry = @"HKEY_LOCAL_MACHINE\Software\Telerik\ControlPanel";
        private const string InstalledAppRegistryValue = @"ExecutablePath";
        private readonly DelegateCommand startControlPanelCommand;
        private IList<Update> updates;

        public UpdatesViewModel()
        {
            this.updates = this.GetUpdates();
            this.startControlPanelCommand = new DelegateCommand(this.TryStartControlPanel);
        }

        public DelegateCommand StartControlPanelCommand
        {
            get
            {
                return this.startControlPanelCommand;
            }
        }

        public IList<Update> Updates
        {
            get { return this.updates; }
            private set { this.updates = value; }
        }

        private IList<Update> GetUpdates()
        {
            var result = new List<Update>();
            var checker = new UpdatesChecker();
            var updates = checker.Updates;
            foreach (var update in updates)
            {
                string formattedProductVersion = this.GetFormattedProductVersion(update.NewVersion, update.LaunchDate);
                result.Add(new Update(update.ProductName, formattedProductVersion, update.IsTrialToDev));
            }

            return result;
        }

        private void TryStartControlPanel(object param)
        {
            // Registry.GetValue returns null when the key is missing and the empty-string default
            // when only the value is missing. The as cast also turns a non-string value into null,
            // so all three cases count as not installed.
            var pathToControlPanel = Registry.GetValue(
                UpdatesViewModel.InstalledAppRegistry,
                UpdatesViewModel.InstalledAppRegistryValue,
                string.Empty) as string;

            bool isControlPanelInstalled = !string.IsNullOrEmpty(pathToControlPanel);
            bool isAlreadyRunningControlPanel;
            using (var currentProcess = System.Diagnostics.Process.GetCurrentProcess())
            {
                // Modules[0] is the current process's main module. The case-insensitive path match
                // keeps the command from starting a second copy when this process is the Control
                // Panel itself.
                isAlreadyRunningControlPanel = isControlPanelInstalled 
                    && pathToControlPanel.Equals(currentProcess.Modules[0].FileName, StringComparison.OrdinalIgnoreCase);
            }

            if (!isControlPanelInstalled || isAlreadyRunningControlPanel)
            {
                return;
            }

            try
            {
                // Disposing the Process object only releases its handle; the started program keeps
                // running.
                using (var controlPanelProcess = new System.Diagnostics.Process())
                {
                    controlPanelProcess.StartInfo.FileName = pathToControlPanel;
                    controlPanelProcess.Start();
                }
            }
            catch (Exception ex)
            {
                var reporter = new HandledErrorMetricsReporter();
                reporter.Report(ex, "StartControlPanelFromNotifierError");
            }
        }

        private string GetFormattedProductVersion(string version, DateTime launchDate)
        {
            // ToUpper applies to the whole string, so a version "v2.1" becomes "V2.1 (" followed
            // by the upper-cased date and ")".
            return string.Format(
                "{0} ({1})",
                version,
                launchDate.ToString("MMM. dd, yyyy", DateTimeFormatInfo.InvariantInfo)).ToUpper();
        }
    }

    /// <summary>
    /// Immutable display row; NewVersion already holds the combined version and launch date text.
    /// </summary>
    class Update
    {
        public Update(string productName, string newVersion, bool isTrialToDev)
        {
            this.ProductName = productName;
            this.NewVersion = newVersion;
            this.IsTrialToDev = isTrialToDev;
        }

        public string ProductName
        {
            get;
            private set;
        }

        public string NewVersion
        {
            get;
            private set;
        }

        public bool IsTrialToDev
        {
            get;
            private set;
        }
    }
}
