/*
 * Data record for a downloadable installer: code, name, minimum supported version, activation
 * email templates, extra key-value info and the products it contains.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels
{
    public class DownloadsInstallerInfo
    {
        public DownloadsInstallerInfo()
        {
            // Templates start as an empty array unless replaced; AdditionalInfo and Items get no
            // default and start null.
            this.ActivationEmailTemplates = new string[0];
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public string MinimumSupportedVersion { get; set; }

        public string[] ActivationEmailTemplates { get; set; }

        public IDictionary<string, string> AdditionalInfo { get; set; }

        public Product[] Items { get; set; }
    }
}
