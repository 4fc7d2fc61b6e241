/*
 * Log event recording how long one visit to a numbered installer step took.
 */
namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class StepTiming : ILogEvent
    {
        public StepTiming(string stepName, int stepNumber, int visitNumber, double time)
        {
            this.StepName = stepName;
            this.StepNumber = stepNumber;
            this.VisitNumber = visitNumber;
            // Time has no unit fixed here, and VisitNumber tells repeated visits to the same step
            // apart.
            this.Time = time;
        }

        public string StepName { get; private set; }
        public int StepNumber { get; private set; }
        public int VisitNumber { get; private set; }
        public double Time { get; private set; }

        public string GetLogType()
        {
            return "StepTiming";
        }
    }
}
