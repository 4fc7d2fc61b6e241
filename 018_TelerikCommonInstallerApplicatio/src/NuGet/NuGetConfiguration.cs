/*
 * Decides whether the NuGet checkbox should be shown and caches the answer in a nullable field.
 * When no config file is available, the answer is forced to false on every read. Otherwise it is
 * computed once from the Telerik and legacy source checks, and any exception is reported and also
 * cached as false.
 */
using System;
using Telerik.CommonInstaller.DataAccess.Helpers;

namespace Telerik.CommonInstaller.Application.NuGet
{
    public class NuGetConfiguration
    {
        private readonly INuGetConfigurationOperator nuGetConfigurationOperator;
        private readonly INuGetConfigMigrationOperator nuGetConfigMigrationOperator;
        private HandledErrorMetricsReporter handledErrorMetricsReporter;
        /// <summary>
        /// Null until first computed; once it holds false, nothing here sets it back, so the
        /// property keeps returning false.
        /// </summary>
        private bool? shouldShowNuGetCheckbox;

        public NuGetConfiguration(INuGetConfigurationOperator nuGetConfigurationOperator, INuGetConfigMigrationOperator nuGetConfigMigrationOperator)
        {
            this.nuGetConfigurationOperator = nuGetConfigurationOperator;
            this.nuGetConfigMigrationOperator = nuGetConfigMigrationOperator;
        }

        public bool ShouldShowNuGetCheckbox
        {
            get
            {
                try
                {
                    if (!this.nuGetConfigurationOperator.IsNuGetConfigFileAvailable)
                    {
                        this.shouldShowNuGetCheckbox = false;
                    }

                    if (!this.shouldShowNuGetCheckbox.HasValue)
                    {
                        // Shown when the Telerik source lacks saved credentials or a legacy source
                        // still exists: saved credentials and no legacy source give false, while
                        // missing credentials give true.
                        this.shouldShowNuGetCheckbox = !this.nuGetConfigurationOperator.CheckIsTelerikSourceWithCredentialsAvailble() || this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable();
                    }

                    return this.shouldShowNuGetCheckbox.Value;
                }
                catch (Exception ex)
                {
                    this.GetHandledErrorMetricsReporter().ReportAsync(ex, "NuGetConfigurationOperatorError");
                    this.shouldShowNuGetCheckbox = false;
                    return false;
                }
            }
        }

        private HandledErrorMetricsReporter GetHandledErrorMetricsReporter()
        {
            return this.handledErrorMetricsReporter ?? (this.handledErrorMetricsReporter = new HandledErrorMetricsReporter());
        }
    }
}
