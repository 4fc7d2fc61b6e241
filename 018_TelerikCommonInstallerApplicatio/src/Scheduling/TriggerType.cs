/*
 * Selects the recurrence that CreateTrigger builds; any other value throws ArgumentException.
 */
namespace Telerik.CommonInstaller.Application.Scheduling
{
    public enum TriggerType
    {
        Daily,
        Weekly,
        Monthly
    }
}
