/*
 * Reported after a new download's local file and segments are created.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadSegmentsCalculatedEvent : DownloadEvent
    {
    }
}
