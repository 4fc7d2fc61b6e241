/*
 * Reported when Start creates a context for a Uri not yet seen.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadStartedEvent : DownloadEvent
    {
    }
}
