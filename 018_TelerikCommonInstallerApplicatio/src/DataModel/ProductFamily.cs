namespace Telerik.CommonInstaller.Application.DataModel
{
    public enum ProductFamily
    {
        Devtools,

        /// <summary>
        /// Application Lifecycle Management
        /// </summary>
        ALM,

        UI,

        Reporting
    }
}
