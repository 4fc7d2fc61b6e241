/*
 * Release maturity levels with fixed numeric values. Release.DevelopmentStage stores its stage as
 * a string, not as this enum.
 */
namespace Telerik.CommonInstaller.DataModels
{
    public enum DevelopmentStage
    {
        GeneralAvailability = 0,
        Beta = 1,
        Nightly = 2
    }
}
