using System;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// Reads a release's download type (Free, Trial, Purchase) as the licence type of this layer or of the data layer.
    /// </summary>
    public static class LicenseTypeStringExtensions
    {
        public static DataModel.LicenseType GetApplicationLayerLicenseType(this string licenseType)
        {
            return (DataModel.LicenseType)Enum.Parse(typeof(DataModel.LicenseType), licenseType, true);
        }

        public static DataModels.LicenseType ToDataLayerLicenseType(this string licenseType)
        {
            return (DataModels.LicenseType)Enum.Parse(typeof(DataModels.LicenseType), licenseType, true);
        }
    }
}
