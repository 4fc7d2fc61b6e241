/*
 * Kinds of operation that can be tracked: installation, uninstallation and download.
 */
namespace Telerik.CommonInstaller.Application.Helpers.OperationMetadata;

public enum TrackableOperationType
{
    Installation,
    Uninstallation,
    Download,
}
