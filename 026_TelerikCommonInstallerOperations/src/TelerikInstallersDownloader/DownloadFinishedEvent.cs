/*
 * Reported when segment tasks end with no fault and no counted cancellation.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadFinishedEvent : DownloadEvent
    {
    }
}
