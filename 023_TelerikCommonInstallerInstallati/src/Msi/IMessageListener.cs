/*
 * Routes Windows Installer UI messages to a handler between StartListening and StopListening.
 */
namespace Telerik.CommonInstaller.Installation.Msi
{
    using Microsoft.Deployment.WindowsInstaller;

    public interface IMessageListener
    {
        bool IsListening { get; }

        void StartListening(ExternalUIHandler handler);

        void StopListening();
    }
}
