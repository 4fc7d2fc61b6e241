/*
 * Contract for log payloads that name their own log type string.
 */
namespace Telerik.CommonInstaller.DataAccess
{
    public interface ILogEvent
    {
        string GetLogType();
    }
}
