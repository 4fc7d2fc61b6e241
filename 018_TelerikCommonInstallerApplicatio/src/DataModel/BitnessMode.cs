namespace Telerik.CommonInstaller.Application.DataModel
{
    public enum BitnessMode
    {
        Bitness32,
        Bitness64
    }
}
