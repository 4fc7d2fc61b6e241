/*
 * Sends Windows Installer messages to one handler chosen by the caller while an operation runs,
 * and puts back the installer's previous UI afterwards. StartListening registers the handler for
 * the message kinds in the mask and silences the built-in UI, remembering what was set before;
 * StopListening restores both. Calls must come in pairs: a second start without a stop throws, and
 * a stop without a start does nothing. MsiOperator uses the shared Instance by default, so all
 * such operators share one listening state.
 */
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Microsoft.Deployment.WindowsInstaller;
using System;

namespace Telerik.CommonInstaller.Installation.Msi
{
    public class MsiInstallerMessageListener : IMessageListener
    {
        /// <summary>
        /// Only message kinds in this mask reach the external handler, so a kind removed here will
        /// no longer update progress or show a dialog.
        /// </summary>
        private const InstallLogModes InstallLogModeSettings =
            InstallLogModes.FatalExit |
                InstallLogModes.Error |
               InstallLogModes.Warning |
 InstallLogModes.User |
 InstallLogModes.ActionStart |
 InstallLogModes.ActionData |
 InstallLogModes.Progress |
 InstallLogModes.CommonData |
 InstallLogModes.ShowDialog;

        private static MsiInstallerMessageListener instance;
        private IWindowsInstallerOperator windowsInstallerOperator;
        private ExternalUIHandler nativeHandler;
        private InstallUIOptions previousInstallUIOptions;

        internal MsiInstallerMessageListener(IWindowsInstallerOperator windowsInstallerOperator)
        {
            this.windowsInstallerOperator = windowsInstallerOperator;
        }

        /// <summary>
        /// Created on first access with the real installer wrapper and reused after that.
        /// </summary>
        public static MsiInstallerMessageListener Instance
        {
            get
            {
                if (MsiInstallerMessageListener.instance == null)
                {
                    MsiInstallerMessageListener.instance =
                        new MsiInstallerMessageListener(new WindowsInstaller());
                }

                return MsiInstallerMessageListener.instance;
            }
        }

        public bool IsListening { get; private set; }

        public void StartListening(ExternalUIHandler handler)
        {
            if (this.IsListening)
            {
                throw new InvalidOperationException("The MsiMessageListener is already listening.");
            }

            this.IsListening = true;

            // SetExternalUI returns the handler that was registered before. It is kept so that
            // StopListening can put it back.
            this.nativeHandler = this.windowsInstallerOperator.SetExternalUI(
                handler, MsiInstallerMessageListener.InstallLogModeSettings);

            // Silent internal UI leaves the external handler as the only place where messages are
            // shown; the previous level is kept so it can be restored.
            this.previousInstallUIOptions = this.windowsInstallerOperator.SetInternalUI(InstallUIOptions.Silent);
        }

        public void StopListening()
        {
            if (this.IsListening)
            {
                // Puts back the earlier handler with no log modes, then the earlier internal UI
                // level.
                this.windowsInstallerOperator.SetExternalUI(this.nativeHandler, InstallLogModes.None);
                this.windowsInstallerOperator.SetInternalUI(this.previousInstallUIOptions);

                this.nativeHandler = null;
                this.IsListening = false;
            }
        }
    }
}
