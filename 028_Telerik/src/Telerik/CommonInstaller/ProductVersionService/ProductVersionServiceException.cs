/*
 * Exception type deriving from ApplicationException, whose three constructors each pass their
 * arguments unchanged to the matching base constructor.
 */
using System;

namespace Telerik.CommonInstaller.ProductVersionService
{
    public class ProductVersionServiceException : ApplicationException
    {
        public ProductVersionServiceException()
        {
        }

        public ProductVersionServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The base constructor exposes the given cause through InnerException.
        /// </summary>
        public ProductVersionServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
