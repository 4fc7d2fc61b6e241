using System;
using System.Configuration;
using System.Reflection;

namespace Telerik.CommonInstaller.Tests.P001
{
    /// <summary>
    /// Under Mono the first use of System.Web (SsoClient parses the redirect with HttpUtility) swaps the
    /// process's configuration system for System.Web's, which does not read the test assembly's App.config;
    /// the tests that read appSettings afterwards would find none. The configuration system is put back.
    /// </summary>
    internal static class MonoWebConfiguration
    {
        private static readonly FieldInfo ConfigSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);

        public static T Kept<T>(Func<T> call)
        {
            object configSystem = ConfigSystem?.GetValue(null);
            try
            {
                return call();
            }
            finally
            {
                ConfigSystem?.SetValue(null, configSystem);
            }
        }
    }
}
