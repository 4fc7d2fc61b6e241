/*
 * Reported when segments end cancelled with no fault or protocol violation.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadCanceledEvent : DownloadEvent
    {
    }
}
