using System.IO;
using System.Reflection;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public static class ConfigurationLoader
{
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
        return System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None);
    }
}
