/*
 * Detects and removes the legacy Telerik feed, which is keyed on a different URL from the v3 feed
 * used by NuGetConfigurationOperator. The availability check lets exceptions reach the caller.
 * Deletion runs inside HandleNuGetConfigError, which reports any exception and swallows it, so a
 * failed deletion returns normally.
 */
using System;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.NuGet.Configuration;

namespace Telerik.CommonInstaller.Application.NuGet
{
    public class NuGetV3MigrationOperator : INuGetConfigMigrationOperator
    {
        private const string TelerikNuGetFeedUrl = "https://nuget.packages.example/nuget";
        private IPackageSourceRepository packageSourceRepository;

        public NuGetV3MigrationOperator(IPackageSourceRepository packageSourceRepository)
        {
            this.packageSourceRepository = packageSourceRepository;
        }

        public bool CheckIsLegacyTelerikSourceAvailable()
        {
            return this.packageSourceRepository.FindFirstOrDefault(TelerikNuGetFeedUrl) != null;
        }

        public void DeleteAllLegacyTelerikSources()
        {
            this.HandleNuGetConfigError(() =>
            {
                // Removes every source whose URL matches the legacy feed, not only the first.
                this.packageSourceRepository.RemoveMatchingPackageSources(TelerikNuGetFeedUrl);
            });
        }

        private void HandleNuGetConfigError(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                new HandledErrorMetricsReporter().ReportAsync(ex, "NuGetConfigMigrationErrorError");
            }
        }
    }
}
