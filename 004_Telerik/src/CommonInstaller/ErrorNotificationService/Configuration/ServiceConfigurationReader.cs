/*
 * Opens a .NET Configuration object from a config file embedded in the executing assembly and
 * finds named WCF elements in it. The constructor loads the configuration once and keeps it. Both
 * lookup methods scan their section in order, compare each element's Name with the name given to
 * the constructor, return the first match and throw ApplicationException when none matches.
 */
namespace Telerik.CommonInstaller.ErrorNotificationService.Configuration
{
    #region Using Directives

    using System;
    using System.Configuration;
    using System.IO;
    using System.Reflection;
    using System.ServiceModel.Configuration;

    #endregion

    #region ServiceConfigurationReader class

    internal class ServiceConfigurationReader
    {
        #region Constants

        /// <summary>
        /// Section paths passed to Configuration.GetSection; the results are cast to
        /// BindingsSection and ClientSection.
        /// </summary>
        private const string BindingElementPath = "system.serviceModel/bindings";
        private const string EndpointElementPath = "system.serviceModel/client";

        #endregion

        private readonly string bindingName;
        private readonly System.Configuration.Configuration configuration;

        public ServiceConfigurationReader(string configurationResourceId, string bindingName)
        {
            // Loading happens here, so one temp file is written and deleted per reader instance.
            this.configuration = this.LoadConfiguration(configurationResourceId);
            this.bindingName = bindingName;
        }


        #region Configuration

        /// <summary>
        /// OpenMappedExeConfiguration needs a file path, so the embedded resource is first written
        /// to a new temporary file, which is deleted once the configuration has been opened.
        /// </summary>
        public System.Configuration.Configuration LoadConfiguration(string configurationResourceId)
        {
            // GetTempFileName creates an empty file with a unique name; FileMode.Create below then
            // overwrites it with the resource bytes.
            var configFullPath = Path.GetTempFileName();
            var thisAssembly = Assembly.GetExecutingAssembly();
            // The resource id must match the assembly's manifest resource name exactly, including
            // its namespace and folder prefix.
            using (var stream = thisAssembly.GetManifestResourceStream(configurationResourceId))
            {
                using (var fileStream = File.Open(configFullPath, FileMode.Create, FileAccess.Write))
                {
                    // The whole resource is copied through one buffer sized from the stream
                    // length, cast to int.
                    var length = (int)stream.Length;
                    var buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                }
            }
            var configFileMap = new ExeConfigurationFileMap { ExeConfigFilename = configFullPath };

            try
            {
                return ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            }
            finally
            {
                // Runs whether or not opening succeeds, so the temp file is removed in both cases.
                File.Delete(configFullPath);
            }
        }

        #endregion


        #region Public Methods

        public BasicHttpBindingElement GetBasicHttpBindingElement()
        {
            var bindingSection = (BindingsSection)this.configuration.GetSection(BindingElementPath);

            // string == is an ordinal, case-sensitive comparison: a binding named with different
            // casing from bindingName is not found.
            foreach (BasicHttpBindingElement binding in bindingSection.BasicHttpBinding.Bindings)
            {
                if (binding.Name == this.bindingName)
                {
                    return binding;
                }
            }

            throw new ApplicationException(string.Format("Unable to find {0} binding", this.bindingName));
        }

        public ChannelEndpointElement GetChannelEndpointElement()
        {
            var endpointSection = (ClientSection)this.configuration.GetSection(EndpointElementPath);

            foreach (ChannelEndpointElement endpoint in endpointSection.Endpoints)
            {
                // Endpoints are matched by their name attribute against the binding name, not by
                // the binding they reference, so the config must give the endpoint that same name.
                if (endpoint.Name == this.bindingName)
                {
                    return endpoint;
                }
            }

            throw new ApplicationException(string.Format("Unable to find {0} endpoint", this.bindingName));
        }

        #endregion
    }

    #endregion
}
