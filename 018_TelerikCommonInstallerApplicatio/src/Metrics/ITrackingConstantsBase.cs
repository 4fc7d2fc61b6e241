/*
 * Declares read-only tracking names for overall process timing, a page timing format string and
 * the two authentication events.
 */
namespace Telerik.CommonInstaller.Application.Metrics
{
    public interface ITrackingConstantsBase
    {
        string OverallProcessFeatureTiming { get; }

        string PageTimingFormatString { get; }

        string AuthenticationLogin { get; }

        string AuthenticationRegistration { get; }
    }
}
