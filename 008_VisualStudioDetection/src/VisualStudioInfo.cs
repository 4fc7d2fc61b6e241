/*
 * Holds one installation's details behind IVisualStudioInfo. The setters are internal, so only
 * this assembly fills the properties, and a newly created instance leaves every property null.
 */
using System.Collections.Generic;

namespace VisualStudioDetection
{
    public class VisualStudioInfo : IVisualStudioInfo
    {
        public string EnginePath { get; internal set; }
        public string InstanceId { get; internal set; }
        public string InstallationName { get; internal set; }
        public string InstallationPath { get; internal set; }
        public string InstallationVersion { get; internal set; }
        public string Sku { get; internal set; }
        public string ProductId { get; internal set; }
        public bool? IsPreview { get; internal set; }
        public IEnumerable<string> InstalledPackages { get; internal set; }
    }
}
