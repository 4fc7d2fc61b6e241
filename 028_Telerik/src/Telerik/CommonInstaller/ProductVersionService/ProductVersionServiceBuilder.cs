/*
 * Builds a ProductVersionServiceClient from a WCF configuration embedded in the assembly, not from
 * the application's own config file. The static factory creates a builder, whose constructor
 * extracts the embedded config to a temp file, opens it as a Configuration object and passes it to
 * the reader. The builder then copies settings from the named basic HTTP binding element onto a
 * new BasicHttpBinding and takes the address from the endpoint element of the same name. If either
 * element is missing, an ApplicationException is thrown.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace Telerik.CommonInstaller.ProductVersionService
{
    public class ProductVersionServiceBuilder
    {
        private ProductVersionServiceConfigReader configurationReader;
        
        /// <summary>
        /// Private, so only the factory creates builders, and the configuration is loaded again for
        /// every builder.
        /// </summary>
        private ProductVersionServiceBuilder()
        {
            var configuration = ProductVersionServiceConfigReader.LoadConfiguration();
            this.configurationReader = new ProductVersionServiceConfigReader(configuration);
        }

        /// <summary>
        /// Each call re-reads the embedded config and returns a new client, which is neither opened
        /// nor cached here.
        /// </summary>
        public static ProductVersionServiceClient CreateProductVersionServiceClient()
        {
            var builder = new ProductVersionServiceBuilder();

            // Create client
            var binding = builder.CreateBinding();
            var endpointAddress = builder.CreateEndPointAddress();            
            return new ProductVersionServiceClient(binding, endpointAddress);
        }

        /// <summary>
        /// Only the listed properties are copied. Other reader quotas and any security settings
        /// besides Mode keep BasicHttpBinding defaults even if the config sets them.
        /// </summary>
        private BasicHttpBinding CreateBinding()
        {
            var endpointBinding = this.configurationReader.GetBasicHttpBindingElement();

            var binding = new BasicHttpBinding
            {
                AllowCookies = endpointBinding.AllowCookies,
                BypassProxyOnLocal = endpointBinding.BypassProxyOnLocal,
                CloseTimeout = endpointBinding.CloseTimeout,
                HostNameComparisonMode = endpointBinding.HostNameComparisonMode,
                MaxBufferPoolSize = endpointBinding.MaxBufferPoolSize,
                MaxBufferSize = endpointBinding.MaxBufferSize,
                MaxReceivedMessageSize = endpointBinding.MaxReceivedMessageSize,
                MessageEncoding = endpointBinding.MessageEncoding,
                OpenTimeout = endpointBinding.OpenTimeout,
                Name = endpointBinding.Name,
                ProxyAddress = endpointBinding.ProxyAddress,
                ReceiveTimeout = endpointBinding.ReceiveTimeout,
                SendTimeout = endpointBinding.SendTimeout,
                TextEncoding = endpointBinding.TextEncoding,
                TransferMode = endpointBinding.TransferMode,
                UseDefaultWebProxy = endpointBinding.UseDefaultWebProxy
            };

            // Set reader quotas
            binding.ReaderQuotas.MaxStringContentLength = endpointBinding.ReaderQuotas.MaxStringContentLength;

            // Set security policy
            binding.Security.Mode = endpointBinding.Security.Mode;

            return binding;
        }

        /// <summary>
        /// Only the element's Address is used. Its binding and contract attributes are ignored
        /// because the binding is built separately in CreateBinding.
        /// </summary>
        private EndpointAddress CreateEndPointAddress()
        {
            var endpointElement = this.configurationReader.GetChannelEndpointElement();

            var endpointAddress = new EndpointAddress(endpointElement.Address);
            return endpointAddress;
        }
    }

    /// <summary>
    /// Load ProductVersionService.config from embedded resource and expose configuration
    /// </summary>
    internal class ProductVersionServiceConfigReader
    {
        /// <summary>
        /// Manifest resource name of the embedded config. If no resource has this exact name,
        /// GetManifestResourceStream returns null and LoadConfiguration fails on stream.Length.
        /// </summary>
        private static readonly string productVersionServiceConfigResourceId =
            "Telerik.CommonInstaller.ProductVersionService.ProductVersionService.config";

        private static readonly string bindingElementPath = "system.serviceModel/bindings";
        private static readonly string endpointElementPath = "system.serviceModel/client";
        /// <summary>
        /// The same name is used to find both the binding element and the client endpoint element,
        /// so both entries in the config must share it.
        /// </summary>
        private static readonly string bindingName = "BasicHttpBinding_IProductVersionService";

        /// <summary>
        /// Configuration opened from the extracted temp file. It stays usable after that file is
        /// deleted.
        /// </summary>
        private Configuration configuration;

        public ProductVersionServiceConfigReader(Configuration configuration)
        {
            this.configuration = configuration;
        }

        // Extracting ProductVersionService.config from resource
        public static Configuration LoadConfiguration()
        {
            // Creating configuration file
            string configurationFile = Path.GetTempFileName();

            var assembly = Assembly.GetExecutingAssembly();

            using (var stream = assembly.GetManifestResourceStream(productVersionServiceConfigResourceId))
            {
                using (var fileStream = File.Open(configurationFile, FileMode.Create, FileAccess.Write))
                {
                    // The resource is buffered whole in memory and written to the temp file in one
                    // write.
                    int length = (int)stream.Length;
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                }
            }

            // OpenMappedExeConfiguration needs a file path, which is why the resource is first
            // written to a temp file. The temp file is deleted once the configuration is opened.
            var configurationFileMap = new ExeConfigurationFileMap { ExeConfigFilename = configurationFile };
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationFileMap, ConfigurationUserLevel.None);
            File.Delete(configurationFile);

            return configuration;
        }

        public BasicHttpBindingElement GetBasicHttpBindingElement()
        {
            var bindingsSection = (BindingsSection)this.configuration.GetSection(ProductVersionServiceConfigReader.bindingElementPath);

            // The name check is case-sensitive, and the first binding whose name matches is
            // returned.
            foreach (BasicHttpBindingElement binding in bindingsSection.BasicHttpBinding.Bindings)
            {
                if (binding.Name == ProductVersionServiceConfigReader.bindingName)
                {
                    return binding;
                }                
            }

            // Reached when no basic HTTP binding has the expected name. The exception surfaces
            // from CreateProductVersionServiceClient.
            throw new ApplicationException("Unable to find ProductVersionService binding");
        }

        public ChannelEndpointElement GetChannelEndpointElement()
        {
            var endpointsSection = (ClientSection)this.configuration.GetSection(ProductVersionServiceConfigReader.endpointElementPath);

            // Endpoints are matched by name only, not by contract or binding, and the first match
            // wins.
            foreach (ChannelEndpointElement endpoint in endpointsSection.Endpoints)
            {
                if (endpoint.Name == ProductVersionServiceConfigReader.bindingName)
                {
                    return endpoint;
                }
            }

            throw new ApplicationException("Unable to find ProductVersionService endpoint");
        }
    }
}
