/*
 * Event data carrying the InstallationFailureDetails of a failed installation. The details are set
 * once in the constructor and exposed read-only, with no null check.
 */
using System;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class InstallationFailedEventArgs : EventArgs
    {
        private InstallationFailureDetails failureDetails;

        public InstallationFailedEventArgs(InstallationFailureDetails failureDetails)
        {
            this.failureDetails = failureDetails;
        }

        public InstallationFailureDetails FailureDetails
        {
            get
            {
                return this.failureDetails;
            }
        }
    }
}
