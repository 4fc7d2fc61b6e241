/*
 * Declares the single operation for handing off a finished report given as a string.
 */
namespace Telerik.CommonInstaller.Logging
{
    public interface IReportingService
    {
        void SendReport(string report);
    }
}
