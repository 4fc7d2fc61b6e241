namespace Telerik.CommonInstaller.Application.Helpers
{
    public enum FinishState
    {
        Success,
        Failed,
        Cancelled
    }
}
