/*
 * Shared string keys naming the application protocol, application name and splash screen entries.
 */
namespace Telerik.CommonInstaller.Application
{
    public static class Constants
    {
        public const string ApplicationProtocolKey = "ApplicationProtocol";

        public const string ApplicationNameKey = "ApplicationName";

        public const string SplashScreenKey = "SplashScreen";
    }
}
