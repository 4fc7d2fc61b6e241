namespace Telerik.CommonInstaller.Application.DataModel
{
    /// <summary>
    /// The SQL server authentication mode.
    /// </summary>
    public enum SqlServerAuthenticationMode
    {
        Windows = 0,

        SqlServer = 1
    }
}
