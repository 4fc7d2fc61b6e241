/*
 * Builds a ProductVersionServiceClient from settings loaded through
 * ProductVersionServiceConfigReader. The private constructor loads the configuration, and the
 * static factory then derives a BasicHttpBinding and an EndpointAddress from it and passes both to
 * the client. Each factory call loads the configuration again and uses a fresh builder, so clients
 * share no builder state.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Telerik.CommonInstaller.DataAccess
{
    public class ProductVersionServiceBuilder
    {
        /// <summary>
        /// Assigned once in the constructor. Both CreateBinding and CreateEndPointAddress read it,
        /// so they describe the same configuration.
        /// </summary>
        private ProductVersionServiceConfigReader configurationReader;

        /// <summary>
        /// Private, so instances exist only inside CreateProductVersionServiceClient.
        /// </summary>
        private ProductVersionServiceBuilder()
        {
            var configuration = ProductVersionServiceConfigReader.LoadConfiguration();
            this.configurationReader = new ProductVersionServiceConfigReader(configuration);
        }

        public static ProductVersionServiceClient CreateProductVersionServiceClient()
        {
            var serviceBuilder = new ProductVersionServiceBuilder();

            // Binding and address come from independent reads of the same reader, so these two
            // calls may run in either order.
            var serviceBinding = serviceBuilder.CreateBinding();
            var endpointAddress = serviceBuilder.CreateEndPointAddress();

            return new ProductVersionServiceClient(serviceBinding, endpointAddress);
        }

        private BasicHttpBinding CreateBinding()
        {
            // Only MaxStringContentLength of the reader quotas and only Security.Mode of the
            // security settings are copied below. Other quota and security values keep the
            // BasicHttpBinding defaults.
            var bindingConfiguration = this.configurationReader.GetBasicHttpBindingElement();

            var binding = new BasicHttpBinding
            {
                AllowCookies = bindingConfiguration.AllowCookies,
                BypassProxyOnLocal = bindingConfiguration.BypassProxyOnLocal,
                CloseTimeout = bindingConfiguration.CloseTimeout,
                HostNameComparisonMode = bindingConfiguration.HostNameComparisonMode,
                MaxBufferPoolSize = bindingConfiguration.MaxBufferPoolSize,
                MaxBufferSize = bindingConfiguration.MaxBufferSize,
                MaxReceivedMessageSize = bindingConfiguration.MaxReceivedMessageSize,
                MessageEncoding = bindingConfiguration.MessageEncoding,
                OpenTimeout = bindingConfiguration.OpenTimeout,
                Name = bindingConfiguration.Name,
                ProxyAddress = bindingConfiguration.ProxyAddress,
                ReceiveTimeout = bindingConfiguration.ReceiveTimeout,
                SendTimeout = bindingConfiguration.SendTimeout,
                TextEncoding = bindingConfiguration.TextEncoding,
                TransferMode = bindingConfiguration.TransferMode,
                UseDefaultWebProxy = bindingConfiguration.UseDefaultWebProxy,
                ReaderQuotas =
                {
                    MaxStringContentLength = bindingConfiguration.ReaderQuotas.MaxStringContentLength,
                },
                Security =
                {
                    Mode = bindingConfiguration.Security.Mode
                }
            };

            return binding;
        }

        private EndpointAddress CreateEndPointAddress()
        {
            // Only the Address URI of the configured endpoint is used.
            var endpointAddress = new EndpointAddress(this.configurationReader.GetChannelEndpointElement().Address);

            return endpointAddress;
        }
    }
}
