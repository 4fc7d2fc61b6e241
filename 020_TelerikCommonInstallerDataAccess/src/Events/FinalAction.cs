/*
 * Log event carrying one action-type string, reported under the log type "FinalAction".
 */
namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class FinalAction : ILogEvent
    {
        public FinalAction(string actionType)
        {
            this.ActionType = actionType;
        }

        public string ActionType { get; private set; }

        public string GetLogType()
        {
            return "FinalAction";
        }
    }
}
