/*
 * Describes the running operating system: name, architecture, version, service pack and build
 * number.
 */
using System;

namespace Telerik.CommonInstaller.SystemWrappers.OperatingSystem
{
    public interface IOperatingSystem
    {
        string Name { get; }

        string Architecture { get; }

        Version Version { get; }

        string ServicePack { get; }

        string BuildNumber { get; }
    }
}
