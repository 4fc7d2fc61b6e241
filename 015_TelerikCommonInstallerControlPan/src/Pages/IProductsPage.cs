namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    /// <summary>
    /// Marks the products pages, on which the main window hides its logo.
    /// </summary>
    public interface IProductsPage
    {
    }
}
