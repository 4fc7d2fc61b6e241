/*
 * Raised when a download fails and no retry is requested; the last failure is kept as the inner
 * exception.
 */
using System;

namespace Telerik.CommonInstaller.ProductInfoService {
    public class ProductInfoServiceConnectivityException : Exception {
        public ProductInfoServiceConnectivityException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
