namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    /// <summary>
    /// Reported when the local file in isolated storage cannot be created.
    /// </summary>
    public class IsolatedStorageFailedEvent : ErrorEvent
    {
    }
}
