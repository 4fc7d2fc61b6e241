/*
 * Decides, for each failure the retry policy catches, whether to try again. A WebException is
 * transient when its status is a connection, timeout, name resolution, send or receive failure, or
 * when the server answered 504, 408, 502 or 503. Any IOException is transient. Everything else,
 * such as 404, 405 or ProtocolViolationException, fails at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadTransientErrorDetectionStrategy : ITransientErrorDetectionStrategy
    {
        public bool IsTransient(Exception ex)
        {
            var webEx = ex as WebException;
            if (webEx != null)
            {
                var webExTransienceErrors = new[] { WebExceptionStatus.ConnectionClosed, WebExceptionStatus.Timeout, WebExceptionStatus.ConnectFailure, WebExceptionStatus.NameResolutionFailure, WebExceptionStatus.ProxyNameResolutionFailure, WebExceptionStatus.SendFailure, WebExceptionStatus.ReceiveFailure };
                var httpTransienceErrors = new[] { HttpStatusCode.GatewayTimeout, HttpStatusCode.RequestTimeout, HttpStatusCode.BadGateway, HttpStatusCode.ServiceUnavailable };
                var errorResponse = webEx.Response as HttpWebResponse;

                return webExTransienceErrors.Contains(webEx.Status) || (errorResponse != null && httpTransienceErrors.Contains(errorResponse.StatusCode));
            }

            if (ex is IOException)
            {
                return true;
            }

            return false;
        }
    }
}
