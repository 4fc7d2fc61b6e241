/*
 * Relays shutdown in two phases. RequestShutdown passes its CancelEventArgs to ShutdownStarted
 * subscribers, who may set Cancel, and the caller inspects the args afterwards. ExecuteShutdown
 * has the signature of an event handler and forwards the original sender and args to
 * ShutdownExecuted.
 */
using System;
using System.ComponentModel;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class ShutdownHandler
    {
        public event EventHandler<CancelEventArgs> ShutdownStarted;

        public event EventHandler ShutdownExecuted;

        public void RequestShutdown(CancelEventArgs cancelEventArgs)
        {
            OnShutdownStarted(cancelEventArgs);
        }

        public void ExecuteShutdown(object sender, EventArgs e)
        {
            OnShutdownExecuted(sender, e);
        }

        private void OnShutdownStarted(CancelEventArgs eventArgs)
        {
            // Copying the delegate first keeps a subscriber that leaves between the null check and
            // the call from causing a null invocation.
            var handler = ShutdownStarted;

            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        private void OnShutdownExecuted(object sender, EventArgs e)
        {
            var handler = ShutdownExecuted;

            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
