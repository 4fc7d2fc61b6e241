/*
 * Log event recording the step name and number at which the user cancelled the installer. Both
 * values are stored as given.
 */
namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class UserCancelation : ILogEvent
    {
        public UserCancelation(string stepName, int stepNumber)
        {
            StepName = stepName;
            StepNumber = stepNumber;
        }

        public string StepName { get; private set; }

        public int StepNumber { get; private set; }

        public string GetLogType()
        {
            return "UserCancelation";
        }
    }
}
