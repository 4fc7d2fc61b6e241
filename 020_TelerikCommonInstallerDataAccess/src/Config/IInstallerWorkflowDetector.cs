/*
 * Contract for reading the installer's registration and A/B test workflow settings.
 */
namespace Telerik.CommonInstaller.DataAccess.Config
{
    public interface IInstallerWorkflowDetector
    {
        bool IsRegistrationDisabled { get; }

        string GetABTestWorkflow();
    }
}
