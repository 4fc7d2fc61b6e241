using System.Configuration;

namespace Telerik.CommonInstaller.DataAccess.Config
{
    public class InstallerWorkflowDetector : IInstallerWorkflowDetector
    {
        private const string RegistrationWorkflowTypeKey = "RegistrationWorkflowType";
        private const string NoRegistrationWorkflow = "NoRegistration";

        public bool IsRegistrationDisabled
        {
            get { return ConfigurationManager.AppSettings[RegistrationWorkflowTypeKey] == NoRegistrationWorkflow; }
        }
    }
}
