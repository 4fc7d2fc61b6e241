/*
 * Declares a single check that reports whether the metrics service is active.
 */
namespace Telerik.CommonInstaller.Application.Metrics
{
    public interface ICheckIsMetricsServiceActive
    {
        bool CheckIsMetricsServiceActive();
    }
}
