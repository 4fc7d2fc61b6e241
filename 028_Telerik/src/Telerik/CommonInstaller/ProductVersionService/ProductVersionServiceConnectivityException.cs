/*
 * Gives failures to connect to the product version service their own exception type.
 */
using System;


namespace Telerik.CommonInstaller.ProductVersionService
{
    using System.ServiceModel;

    public class ProductVersionServiceConnectivityException : Exception
    {
        /// <summary>
        /// Both arguments pass straight to the base constructor, so InnerException keeps the
        /// original failure.
        /// </summary>
        public ProductVersionServiceConnectivityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
