/*
 * Immutable holder for one product version: product code, version string, license type, launch
 * date and install info. All five are set once in the constructor and exposed through read-only
 * properties.
 */
using System;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Services
{
    internal sealed class RawProductVersion
    {
        private readonly string productCode;
        private readonly string version;
        private readonly LicenseType licenseType;
        private readonly DateTime launchDate;
        private readonly IInstallInfo installInfo;

        /// <summary>
        /// The arguments are stored as given, without validation, so null strings or null install
        /// info pass straight through to the properties. The productVersion argument is exposed as
        /// Version.
        /// </summary>
        public RawProductVersion(string productCode, string productVersion, LicenseType licenseType, DateTime launchDate, IInstallInfo installInfo)
        {
            this.productCode = productCode;
            this.version = productVersion;
            this.licenseType = licenseType;
            this.launchDate = launchDate;
            this.installInfo = installInfo;
        }

        public string ProductCode
        {
            get { return this.productCode; }
        }

        public string Version
        {
            get { return version; }
        }

        public LicenseType LicenseType
        {
            get { return licenseType; }
        }

        public DateTime LaunchDate
        {
            get { return launchDate; }
        }

        public IInstallInfo InstallInfo
        {
            get { return installInfo; }
        }
    }
}
