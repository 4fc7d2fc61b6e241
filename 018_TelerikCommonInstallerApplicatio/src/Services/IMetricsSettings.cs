/*
 * Metrics settings: AppKey, which MetricsService passes to EqatecMetricsService.Create, and a Flow
 * name.
 */
namespace Telerik.CommonInstaller.Application.Services
{
    public interface IMetricsSettings
    {
        string AppKey { get; }
        string Flow { get; }

    }
}
