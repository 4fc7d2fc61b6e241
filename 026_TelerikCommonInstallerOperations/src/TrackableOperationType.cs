/*
 * Kinds of operation a trackable cookie can report: installation, uninstallation or download.
 */
namespace Telerik.CommonInstaller.Operations
{
    public enum TrackableOperationType
    {
        Installation,
        Uninstallation,
        Download
    }
}
