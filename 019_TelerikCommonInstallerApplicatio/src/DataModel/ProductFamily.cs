namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    /// <summary>
    /// This enum is used to categorize the different product version into families.
    /// The order of the items is important as this is will be used later in .net code
    /// for product version sorting.
    /// </summary>
    public enum ProductFamily
    {
        /// <summary>
        /// Declaration order sets the underlying values 0, 1, 2, which version sorting relies on;
        /// reordering changes the sort.
        /// </summary>
        DevTools,
        ALM,
        CMS
    }
}
