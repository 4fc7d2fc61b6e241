/*
 * Reads installer workflow switches from the application's appSettings through
 * ConfigurationManager each time a member is called, with nothing cached.
 */
using System.Configuration;

namespace Telerik.CommonInstaller.DataAccess.Config
{
    public class InstallerWorkflowDetector : IInstallerWorkflowDetector
    {
        private const string RegistrationWorkflowTypeKey = "RegistrationWorkflowType";
        private const string NoRegistrationWorkflow = "NoRegistration";
        private const string ABTestWorkflowKey = "ABTestWorkflow";

        public bool IsRegistrationDisabled
        {
            // An exact, case-sensitive match is required: a missing key gives null, so
            // registration stays enabled, and "noregistration" does not disable it.
            get { return ConfigurationManager.AppSettings[RegistrationWorkflowTypeKey] == NoRegistrationWorkflow; }
        }

        public string GetABTestWorkflow()
        {
            // Returns the raw setting, or null when the key is absent.
            return ConfigurationManager.AppSettings[ABTestWorkflowKey];
        }
    }
}
