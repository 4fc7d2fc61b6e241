/*
 * Reads and edits the NuGet config, checking for a Telerik source with or without credentials,
 * then adding it, setting its credentials, removing Telerik sources and backing up the file.
 */
using Telerik.NuGet.Configuration;

namespace Telerik.CommonInstaller.Application.NuGet;

public interface INuGetConfigurationOperator
{
    bool IsNuGetConfigFileAvailable { get; }

    bool CheckIsTelerikSourceAvailble();

    bool CheckIsTelerikSourceWithCredentialsAvailble();

    void AddTelerikSource();

    void SetTelerikSourceCredentails(string username, string secret);

    IPackageSource GetTelerikSourceOrNull();

    void RemoveTelerikPackageSources();

    void BackupConfigFile();
}
