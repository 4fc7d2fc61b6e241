/*
 * Declares read-only metrics settings: an app key and two flow names.
 */
namespace Telerik.CommonInstaller.Application.Metrics
{
    public interface IMetricsSettings
    {
        string AppKey { get; }

        string AggregateFlow { get; }

        string SpecificFlow { get; }
    }
}
