/*
 * Read-only pair of an error message and a log location describing a failed installation. The
 * constructor takes the message first and the log path second, and checks neither for null.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    public class InstallationFailureDetails
    {
        private string logLocation;
        private string errorMessage;

        public InstallationFailureDetails(string errorMessage, string logLocation)
        {
            this.logLocation = logLocation;
            this.errorMessage = errorMessage;
        }

        public string LogLocation
        {
            get
            {
                return this.logLocation;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
        }
    }
}
