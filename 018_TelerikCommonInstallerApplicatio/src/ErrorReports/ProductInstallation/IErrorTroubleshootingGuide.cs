/*
 * Read-only troubleshooting entry for a product error: overview, category, suggested solution and
 * classifier.
 */
namespace Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation
{
    public interface IErrorTroubleshootingGuide
    {
        ProductInfo ProductInfo { get; }
        string ErrorOverview { get; }
        string ErrorCategory { get; }
        string Solution { get; }
        ErrorClassifier ErrorClassifier { get; }
    }
}
