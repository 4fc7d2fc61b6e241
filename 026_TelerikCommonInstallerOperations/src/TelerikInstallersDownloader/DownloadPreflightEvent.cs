/*
 * Reported after the HEAD request has set byte range support and file size.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadPreflightEvent : DownloadEvent
    {
    }
}
