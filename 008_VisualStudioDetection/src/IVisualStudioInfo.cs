/*
 * Read-only view of one installation's details; IsPreview is nullable so that an unknown preview
 * state can be told apart from false.
 */
using System.Collections.Generic;

namespace VisualStudioDetection
{
    public interface IVisualStudioInfo
    {
        string EnginePath { get; }
        string InstanceId { get; }
        string InstallationName { get; }
        string InstallationPath { get; }
        string InstallationVersion { get; }
        string Sku { get; }
        string ProductId { get; }
        bool? IsPreview { get; }
        IEnumerable<string> InstalledPackages { get; }
    }
}
