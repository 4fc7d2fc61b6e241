/*
 * Reported when a server advertising ranges answers a segment without a 206.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadProtocolViolationEvent : SegmentEvent 
    {
    }
}
