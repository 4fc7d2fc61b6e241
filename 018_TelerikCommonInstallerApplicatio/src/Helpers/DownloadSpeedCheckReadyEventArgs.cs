/*
 * Carries the average download speed measured by a speed check to subscribers. Handlers can
 * overwrite the value.
 */
using System;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class DownloadSpeedCheckReadyEventArgs : EventArgs
    {
        public DownloadSpeedCheckReadyEventArgs(double downloadSpeed)
        {
            this.DownloadSpeed = downloadSpeed;
        }

        public double DownloadSpeed
        {
            get;
            set;
        }
    }
}
