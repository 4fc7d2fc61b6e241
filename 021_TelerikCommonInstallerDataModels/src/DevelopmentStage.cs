namespace Telerik.CommonInstaller.DataModels
{
    public enum DevelopmentStage
    {
        Stable = 0,
        Beta = 1,
        Nightly = 2
    }
}
