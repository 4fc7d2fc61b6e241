/*
 * Turns an embedded configuration resource into a usable Configuration object. The resource bytes
 * are copied to a temporary file, opened as a mapped exe configuration, and the file is deleted.
 * App settings that look like web addresses can then be retargeted from an environment variable.
 */
using System;
using System.IO;
using System.Reflection;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public static class ConfigurationLoader
{
    // Set to a scheme, host and port (e.g. http://127.0.0.1:5000) to send every endpoint of the
    // embedded configurations there, path kept; the shipped configurations stay as they are.
    private const string ServicesAddressVariable = "COMMONINSTALLER_SERVICES_ADDRESS";

    /// <summary>
    /// The id must name a manifest resource of this assembly. The resource goes through a temp file
    /// because OpenMappedExeConfiguration takes a file map with a path, not a stream.
    /// </summary>
    public static System.Configuration.Configuration Load(string configurationFileResourceId)
    {
        string configurationFile = Path.GetTempFileName();
        using (Stream configStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(configurationFileResourceId))
        {
            using (FileStream fileStream = File.Open(configurationFile, FileMode.Create, FileAccess.Write))
            {
                int length = (int)configStream.Length;
                var buffer = new byte[length];
                configStream.Read(buffer, 0, length);
                fileStream.Write(buffer, 0, length);
            }
        }
        System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = configurationFile };
        System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None);
        // The temp file is gone from here on, and the rewrite below only edits values held by the
        // returned object.
        File.Delete(configurationFile);
        PointAtServicesAddress(configuration.AppSettings.Settings);
        return configuration;
    }

    private static void PointAtServicesAddress(System.Configuration.KeyValueConfigurationCollection settings)
    {
        string servicesAddress = Environment.GetEnvironmentVariable(ServicesAddressVariable);
        if (string.IsNullOrEmpty(servicesAddress))
        {
            return;
        }

        foreach (System.Configuration.KeyValueConfigurationElement setting in settings)
        {
            if (setting.Value.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                // When the variable is unset or empty, the settings stay as they are. Otherwise
                // only scheme, host and port come from the variable. Any path in the variable is
                // replaced, since PathAndQuery starts with '/', and the setting's fragment is
                // dropped. A value starting with http that is not an absolute URI throws out of
                // Load.
                setting.Value = new Uri(new Uri(servicesAddress), new Uri(setting.Value).PathAndQuery).AbsoluteUri;
            }
        }
    }
}
