/*
 * Installed product version whose version, launch date, license type and installation state are
 * all known.
 */
using System;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection
{
    public interface IDeterminedProductVersion : IInstalledProductVersion
    {
        string Version { get; }

        DateTime LaunchDate { get; }

        LicenseType LicenseType { get; }

        ProductInstallationState ProductInstallationState { get; }
    }
}
