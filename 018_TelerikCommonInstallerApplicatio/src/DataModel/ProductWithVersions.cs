/*
 * Groups a product's code, name, details and available versions, and picks the latest version
 * once, during construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Application.DataModel
{
    public class ProductWithVersions
    {
        public ProductWithVersions(string code, string name, ProductDetails details, IEnumerable<ProductVersion> versions)
        {
            Code = code;
            Name = name;
            Details = details;
            Versions = versions;

            // This must run after Versions is assigned; a null or empty version list makes the
            // constructor throw.
            LatestVersion = GetLatestVersion();
        }

        public string Code { get; private set; }

        public string Name { get; private set; }

        public virtual ProductDetails Details { get; private set; }

        public virtual ProductVersion LatestVersion { get; private set; }

        public virtual IEnumerable<ProductVersion> Versions { get; private set; }

        private ProductVersion GetLatestVersion()
        {
            if (Versions == null || Versions.Count() == 0)
            {
                throw new ArgumentException(string.Format("Versions argument is null or empty. Can't create Product ({0}) without versions.", Name));
            }

            // Latest means the newest LaunchDate; when two dates are equal, the one listed first
            // wins because OrderByDescending is a stable sort.
            return Versions.OrderByDescending(v => v.LaunchDate).First();
        }
    }
}
