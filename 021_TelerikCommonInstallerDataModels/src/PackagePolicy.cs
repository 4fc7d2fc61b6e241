namespace Telerik.CommonInstaller.DataModels
{
    public enum PackagePolicy
    {
        InstallAll = 0,
        InstallAny = 1
    }
}
