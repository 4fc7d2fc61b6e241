/*
 * Error categories that separate Telerik from other products and installation from download
 * failures, plus application errors and unclassified ones.
 */
namespace Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation
{
    public enum ErrorClassifier
    {
        NotClassified,
        TelerikProductInstallation,
        NonTelerikProductInstallation,
        TelerikProductDownload,
        NonTelerikProductDownload,
        ApplicationError
    }
}
