/*
 * Shared constants: a pack URI format string for product image files and a settings key name.
 */
namespace Telerik.CommonInstaller.ControlPanel
{
    public static class Constants
    {
        public const string ImageFilePathFormatString = @"pack://siteoforigin:,,,/Resources/ProductImages/{0}";
        public const string CollectionCodeSettingKey = "CurrentCollection";
    }
}
