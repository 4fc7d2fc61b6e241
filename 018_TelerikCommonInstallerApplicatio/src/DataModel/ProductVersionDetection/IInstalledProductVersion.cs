namespace Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection
{
    /// <summary>
    /// A version of a product found on this machine: determined (a known product version) or undetermined
    /// (only its relation to the product is known).
    /// </summary>
    public interface IInstalledProductVersion
    {
    }
}
