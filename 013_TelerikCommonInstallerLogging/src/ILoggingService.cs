/*
 * Contract for recording informational messages and errors in a log.
 */
namespace Telerik.CommonInstaller.Logging
{
    public interface ILoggingService
    {
        void LogMessage(string message);
        void LogError(string errorMessage);
    }
}
