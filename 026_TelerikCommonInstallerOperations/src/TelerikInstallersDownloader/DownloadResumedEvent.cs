/*
 * Reported when Start finds an existing context for the same Uri.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadResumedEvent : DownloadEvent
    {
    }
}
