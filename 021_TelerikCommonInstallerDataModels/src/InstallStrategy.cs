/*
 * Models one product's install strategy for XML: the product code and policy name are stored as
 * attributes, and the typed PackagePolicy is parsed lazily from the name.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;
using System.Xml.Serialization;
using System;

namespace Telerik.CommonInstaller.DataModels
{
    public class InstallStrategy : IInstallStrategy
    {
        static readonly PackagePolicy DefaultPackagePolicy;

        /// <summary>
        /// Caches the parsed policy, so changes to PackagePolicyString after the first read are not
        /// seen.
        /// </summary>
        PackagePolicy? packagePolicy = null;

        [XmlIgnore]
        public PackagePolicy PackagePolicy
        {
            get
            {
                if (!this.packagePolicy.HasValue)
                {
                    // Null or empty falls back to DefaultPackagePolicy; an unknown name makes
                    // Enum.Parse throw.
                    this.packagePolicy = !string.IsNullOrEmpty(this.PackagePolicyString) ? (PackagePolicy)Enum.Parse(typeof(PackagePolicy), this.PackagePolicyString) : DefaultPackagePolicy;
                }
                return this.packagePolicy.Value;
            }
        }

        [XmlAttribute("PackagePolicy")]
        public string PackagePolicyString { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }

        public static InstallStrategy CreateDefault(string productCode)
        {
            // Filling the cache directly leaves PackagePolicyString null, so serializing writes no
            // PackagePolicy attribute.
            return new InstallStrategy()
            {
                ProductCode = productCode,
                packagePolicy = DefaultPackagePolicy
            };
        }
    }
}
