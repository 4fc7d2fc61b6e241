namespace Telerik.CommonInstaller.DataModels
{
    public enum ProductType
    {
        Primary = 0,
        Recommended = 1,
        Other = 2
    }
}
