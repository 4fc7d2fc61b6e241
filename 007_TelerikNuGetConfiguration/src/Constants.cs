/*
 * Holds the feed URL and default feed name as compile-time constants.
 */
namespace Telerik.NuGet.Configuration
{
    public class Constants
    {
        public  const string TelerikNuGetFeedUrl = "https://nuget.vendor.example/v3/index.json";

        public  const string DefaultTelerikNuGetFeedName = "TelerikNuGetV3";
    }
}
