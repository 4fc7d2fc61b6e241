/*
 * Gives each derived client its own service proxy, built in the constructor from the embedded
 * config resource and a fixed binding name. Every construction reads the resource again, including
 * writing and deleting a temp file.
 */
namespace Telerik.CommonInstaller.ErrorNotificationService
{
    #region Using Directives

    using Telerik.CommonInstaller.ErrorNotificationService.Configuration;

    #endregion


    public abstract class ErrorNotificationClientBase
    {
        #region Constants

        /// <summary>
        /// Must match the manifest resource name of the embedded config exactly.
        /// </summary>
        private const string ErrorNotificationServiceConfigResourceId = "Telerik.CommonInstaller.ErrorNotificationService.ErrorNotificationService.config";
        /// <summary>
        /// Used as both the binding name and the client endpoint name in the embedded config.
        /// </summary>
        private const string BindingName = "basicHttpBinding_IErrorNotificationService";

        #endregion

        #region Readonly Fields

        private readonly ErrorNotificationServiceClient client;

        #endregion

        public ErrorNotificationClientBase()
        {
            var serviceConfiguration = new ServiceConfiguration(ErrorNotificationServiceConfigResourceId, BindingName);
            // Binding and EndPointAddress are read from one ServiceConfiguration, so both come
            // from the same loaded file.
            this.client = new ErrorNotificationServiceClient(serviceConfiguration.Binding, serviceConfiguration.EndPointAddress);
        }


        #region Protected Properties

        protected ErrorNotificationServiceClient Client
        {
            get
            {
                return this.client;
            }
        }

        #endregion
    }
}
