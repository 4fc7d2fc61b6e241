namespace Telerik.CommonInstaller.Application.Scheduling
{
    public enum TriggerType
    {
        Daily,
        Weekly,
        Monthly
    }
}
