/*
 * Returns the latest installed location string for a given upgrade code GUID.
 */
using System;

namespace Telerik.CommonInstaller.Application.Helpers;

public interface IInstallLocationDetector
{
    string GetLatestInstalledInstallLocation(Guid upgradeCode);
}
