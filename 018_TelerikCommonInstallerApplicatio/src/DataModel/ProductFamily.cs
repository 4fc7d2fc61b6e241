namespace Telerik.CommonInstaller.Application.DataModel
{
    public enum ProductFamily
    {
        DevTools,

        /// <summary>
        /// Application Lifecycle Management
        /// </summary>
        ALM
    }
}
