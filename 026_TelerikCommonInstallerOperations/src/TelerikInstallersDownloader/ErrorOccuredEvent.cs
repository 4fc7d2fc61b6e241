/*
 * Reported when deciding or reporting the final outcome throws.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class ErrorOccuredEvent : ErrorEvent
    {
    }
}
