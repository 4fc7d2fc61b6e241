/*
 * Holds the setting keys for the current collection code and for the product options page text,
 * plus a default customization text.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase
{
    public static class Constants
    {
        public const string CollectionCodeSettingKey = "CurrentCollection";
        public const string ProductOptionsPageCustomizationTextSettingKey = "ProductOptionsPageCustomizationText";
        public const string DefaultCustomizationText = "Total size estimates of selected products and features";
    }
}
