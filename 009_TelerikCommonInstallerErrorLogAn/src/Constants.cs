/*
 * Holds the fallback name reported when no error category matches a log.
 */
namespace Telerik.CommonInstaller.ErrorLogAnalysis
{
    public class Constants
    {
        public const string UnknownErrorCategoryString = "Unknown";
    }
}
