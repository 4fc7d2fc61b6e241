/*
 * Wraps a load failure outside the connectivity categories, keeping the original error as the
 * inner exception.
 */
using System;

namespace Telerik.CommonInstaller.ProductInfoService {
    public class ProductInfoServiceException : Exception {
        public ProductInfoServiceException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
