/*
 * Read-only identity and descriptive data for a product version, including its development stage,
 * launch date and license type.
 */
using System;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.Application.DataModel
{
    public interface IProductVersionInfo
    {
        int Id { get; }

        string Name { get; }

        string Description { get; }

        string Group { get; }

        string Code { get; }

        string Version { get; }

        DevelopmentStage DevelopmentStage { get; }

        DateTime LaunchDate { get; }

        LicenseType LicenseType { get; }
    }
}
