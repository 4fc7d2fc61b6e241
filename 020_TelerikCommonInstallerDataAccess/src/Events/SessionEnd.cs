/*
 * Log event carrying the status with which an installer session ended.
 */
namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class SessionEnd : ILogEvent
    {
        public SessionEnd(string status)
        {
            Status = status;
        }

        public string Status { get; set; }

        public string GetLogType()
        {
            return "SessionEnd";
        }
    }
}
