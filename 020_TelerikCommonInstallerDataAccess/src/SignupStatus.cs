namespace Telerik.CommonInstaller.DataAccess
{
    /// <summary>
    /// The signup status.
    /// </summary>
    public enum SignupStatus
    {
        Success,
        Conflict,
        Failure
    }
}
