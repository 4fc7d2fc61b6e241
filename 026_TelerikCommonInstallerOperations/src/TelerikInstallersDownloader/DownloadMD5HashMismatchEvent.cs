/*
 * A download event holding an expected and an actual string, both settable.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadMD5HashMismatchEvent : DownloadEvent
    {
        public string Expected { get; set; }

        public string Actual { get; set; }
    }
}
