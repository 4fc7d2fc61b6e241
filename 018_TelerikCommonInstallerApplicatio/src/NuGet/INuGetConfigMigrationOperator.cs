/*
 * Detects legacy Telerik NuGet sources and removes all of them in one call.
 */
namespace Telerik.CommonInstaller.Application.NuGet;

public interface INuGetConfigMigrationOperator
{
    bool CheckIsLegacyTelerikSourceAvailable();

    void DeleteAllLegacyTelerikSources();
}
