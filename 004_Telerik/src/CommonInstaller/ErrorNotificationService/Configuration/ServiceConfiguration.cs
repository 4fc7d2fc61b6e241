/*
 * Builds the WCF binding and endpoint address for the service proxy from a configuration stored as
 * an embedded resource. The constructor creates the reader, which loads the configuration at once.
 * The Binding and EndPointAddress properties each build their value on first read and cache it.
 * The same name selects both the binding element and the client endpoint element.
 */
namespace Telerik.CommonInstaller.ErrorNotificationService.Configuration
{
    #region Using Directives

    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;

    #endregion


    #region ServiceConfiguration class

    internal class ServiceConfiguration
    {
        #region Readonly Fields

        /// <summary>
        /// Created in the constructor, so any failure to load the embedded configuration surfaces
        /// when this object is constructed rather than on the first property read.
        /// </summary>
        private readonly ServiceConfigurationReader configurationReader;

        #endregion


        #region Fields

        /// <summary>
        /// Null until the Binding property is first read, then reused, so repeated reads return the
        /// same instance.
        /// </summary>
        private BasicHttpBinding binding;
        private EndpointAddress endPointAddress;

        #endregion


        /// <summary>
        /// bindingName must equal both the binding's name and the client endpoint's name in the
        /// embedded config, because the reader matches both by it.
        /// </summary>
        public ServiceConfiguration(string configurationResourceId, string bindingName)
        {
            this.configurationReader = new ServiceConfigurationReader(configurationResourceId, bindingName);
        }


        #region Public Properties

        public BasicHttpBinding Binding
        {
            get
            {
                // Lazy build: the configuration lookup and copying run only on the first read;
                // later reads return the cached binding.
                if (this.binding == null)
                {
                    this.binding = this.CreateBinding();
                }

                return this.binding;
            }
        }

        public EndpointAddress EndPointAddress
        {
            get
            {
                if (this.endPointAddress == null)
                {
                    this.endPointAddress = this.CreateEndPointAddress();
                }

                return this.endPointAddress;
            }
        }

        #endregion

        #region Private Methods

        private EndpointAddress CreateEndPointAddress()
        {
            var endpoint = this.configurationReader.GetChannelEndpointElement();
            // Only the address URI is taken from the endpoint element; its other settings do not
            // reach the returned EndpointAddress.
            var endPointAddress = new EndpointAddress(endpoint.Address);

            return endPointAddress;
        }

        private BasicHttpBinding CreateBinding()
        {
            var bindingElement = this.configurationReader.GetBasicHttpBindingElement();

            // Each listed setting is copied one by one from the config element; any binding
            // setting not listed here keeps the BasicHttpBinding default, whatever the config file
            // says.
            var binding = new BasicHttpBinding
                          {
                              AllowCookies = bindingElement.AllowCookies,
                              BypassProxyOnLocal = bindingElement.BypassProxyOnLocal,
                              CloseTimeout = bindingElement.CloseTimeout,                              
                              HostNameComparisonMode = bindingElement.HostNameComparisonMode,
                              MaxBufferPoolSize = bindingElement.MaxBufferPoolSize,
                              MaxBufferSize = bindingElement.MaxBufferSize,
                              MaxReceivedMessageSize = bindingElement.MaxReceivedMessageSize,
                              MessageEncoding = bindingElement.MessageEncoding,
                              OpenTimeout = bindingElement.OpenTimeout,
                              Name = bindingElement.Name,
                              ProxyAddress = bindingElement.ProxyAddress,
                              ReceiveTimeout = bindingElement.ReceiveTimeout,
                              SendTimeout = bindingElement.SendTimeout,
                              TextEncoding = bindingElement.TextEncoding,
                              TransferMode = bindingElement.TransferMode,
                              UseDefaultWebProxy = bindingElement.UseDefaultWebProxy
                          };

            // Of the reader quotas only MaxStringContentLength is copied, and of the security
            // settings only Mode; other quota limits and security details keep their defaults.
            binding.ReaderQuotas.MaxStringContentLength = bindingElement.ReaderQuotas.MaxStringContentLength;
            binding.Security.Mode = bindingElement.Security.Mode;

            return binding;
        }

        #endregion
    }

    #endregion
}
