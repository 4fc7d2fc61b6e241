/*
 * Decides whether analytics may run by reading DisableAnalytics under LocalMachine
 * SOFTWARE\Telerik with RegistryPlatform.Both, through the injected registry operator. Analytics
 * stay active unless that value is present and reads as nonzero, so a missing key or value means
 * active. Each check reads the registry afresh.
 */
using System;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.Application.Metrics
{
    /// <summary>
    /// Represents a class that checks whether <see cref="MetricsService"/> can be active.
    /// </summary>
    public class MetricsServiceActiveChecker : ICheckIsMetricsServiceActive
    {
        #region Constructor/s

        /// <summary>
        /// Creates a new instance of <see cref="MetricsServiceActiveChecker"/>.
        /// </summary>
        public MetricsServiceActiveChecker() : this(new RegistryOperator())
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="MetricsServiceActiveChecker"/>.
        /// </summary>
        public MetricsServiceActiveChecker(IRegistryOperator registryOperator)
        {
            // A null operator is rejected here, so the checks below never run without one. The
            // exception thrown is ArgumentException.
            if (registryOperator == null)
            {
                throw new ArgumentException("Registry operator argument can't be null.");
            }

            this.registryOperator = registryOperator;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Checks whether <see cref="MetricsService"/> can be active.
        /// </summary>
        /// <returns>true, if <see cref="MetricsService"/> can be active, otherwise - false.</returns>
        public bool CheckIsMetricsServiceActive()
        {
            var isDisabledAnalyticsRegistrySet = CheckIsDisabledAnalyticsRegistrySet();

            return !isDisabledAnalyticsRegistrySet;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Checks whether disable analytics registry value is set.
        /// </summary>
        /// <returns>true, if disable analytics registry value is set, otherwise - false.</returns>
        private bool CheckIsDisabledAnalyticsRegistrySet()
        {
            var telerikRegistryKey = this.registryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, RegistryPlatform.Both, MetricsServiceActiveChecker.RegistryKey);

            // A missing key means analytics were never disabled, so this returns false and the
            // service stays active.
            if (telerikRegistryKey == null)
            {
                return false;
            }

            var registryValue = telerikRegistryKey.GetValue(MetricsServiceActiveChecker.RegistryValueName);

            if (registryValue == null)
            {
                return false;
            }

            // A string value must parse as an integer to disable analytics. For example, "1" or
            // "-3" disables them, "0" keeps them on, and text like "yes" fails to parse and also
            // keeps them on.
            if (registryValue is string)
            {
                int intRegistrValue;

                return (int.TryParse((string)registryValue, out intRegistrValue) &&
                        intRegistrValue != 0);
            }

            // A DWORD value arrives boxed as int, which matches int?. A value of 0 keeps analytics
            // on, and any other number disables them.
            if (registryValue is int?)
            {
                int? intRegistrValue = registryValue as int?;
                return intRegistrValue.GetValueOrDefault() != 0 || intRegistrValue == null;
            }

            // A QWORD value arrives boxed as long and follows the same rule: 0 keeps analytics on,
            // and anything else disables them.
            if (registryValue is long?)
            {
                long? longRegistrValue = registryValue as long?;
                return longRegistrValue.GetValueOrDefault() != 0 || longRegistrValue == null;
            }

            // Any other value type, such as binary or multi-string data, counts as disabled.
            return true;
        }

        #endregion

        #region Private fields/

        private readonly IRegistryOperator registryOperator;

        #endregion
        
        #region Public fields

        /// <summary>
        /// Represents registry key name.
        /// </summary>
        public static readonly string RegistryKey = @"SOFTWARE\Telerik";

        /// <summary>
        /// Represents registry value name.
        /// </summary>
        public static readonly string RegistryValueName = "DisableAnalytics";

        #endregion
    }
}
