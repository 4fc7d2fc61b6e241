using Telerik.CommonInstaller.DataAccess.Helpers;
using System;
using Telerik.Exceptions;
using System.Net;

namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    public class UrlRetriever
    {
        #region Public Methods

        public string GetUrl(Exception e)
        {
            IServiceCallException serviceCallException = InnerExceptionSearcher.GetInnerMostExceptionOfType<IServiceCallException>(e) as IServiceCallException;

            // If service call exception is found, report it's URL, or report metrics about null URL located in the service call exception.
            if (serviceCallException != null)
            {
                if (string.IsNullOrEmpty(serviceCallException.Url))
                {
                    ReportServiceCallExceptionsMetrics(e);
                }
                return serviceCallException.Url;
            }

            // If it is not found for some reason, log issue "ServiceCallExceptionNull" + report metrics about service call exception null and WebException found in the e exception.
            LogExceptionIssueAsync("ServiceCallExceptionNull");
            ReportServiceCallExceptionsMetrics(e);

            WebException webException = InnerExceptionSearcher.GetInnerMostExceptionOfType<WebException>(e) as WebException;
            if (webException != null
                && webException.Response != null
                && (webException as WebException).Response.ResponseUri != null)
            {
                string absoluteUri = (webException as WebException).Response.ResponseUri.AbsoluteUri;
                string query = (webException as WebException).Response.ResponseUri.Query;

                // If the AbsoluteUri is not empty, return it without the query if query related info is found.
                if (!string.IsNullOrEmpty(absoluteUri))
                {
                    return string.IsNullOrEmpty(query) ? absoluteUri : absoluteUri.Replace(query, string.Empty);
                }
                else
                {
                    LogExceptionIssueAsync("AbsoluteUriNull");
                    ReportWebExceptionsMetrics(e);
                }
            }

            // If (webException is null) OR (webException.Response is null) OR (webException.Response.ResponseUri is null) report metrics.
            if (webException == null)
            {
                LogExceptionIssueAsync("WebExceptionNull");
                ReportWebExceptionsMetrics(e);
                return string.Empty;
            }

            if (webException.Response == null)
            {
                LogExceptionIssueAsync("WebExceptionResponseNull");
                ReportWebExceptionsMetrics(e);
                return string.Empty;
            }

            if (webException.Response.ResponseUri == null)
            {
                LogExceptionIssueAsync("WebExceptionResponseUriNull");
                ReportWebExceptionsMetrics(e);
                return string.Empty;
            }

            return string.Empty;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Logs metrics about ServiceCallExceptions data
        /// </summary>
        /// <param name="exception"> Exception with ServiceCallException inner exception possibly </param>
        private void ReportServiceCallExceptionsMetrics(Exception exception)
        {
            while (exception != null)
            {
                if (exception is IServiceCallException)
                {
                    IServiceCallException serviceCallException = exception as IServiceCallException;
                    var payload = PayloadFactory.GetEnvironmentDataPayload();
                    payload.Add("URL", serviceCallException.Url);
                    RuntimeServiceClient.Instance.ReportMetricsAsync("ServiceCallExceptionFound", payload);
                }
                exception = exception.InnerException;
            }
        }

        /// <summary>
        /// Logs metrics about WebExceptions data
        /// </summary>
        /// <param name="exception">  Exception with Web exception inner exception possibly</param>
        private void ReportWebExceptionsMetrics(Exception exception)
        {
            while (exception != null)
            {
                if (exception is WebException)
                {
                    WebException webException = exception as WebException;
                    var payload = PayloadFactory.GetEnvironmentDataPayload();
                    if (webException.Response != null)
                        payload.Add("Response", webException.Response);
                    if (webException.Response != null && webException.Response.ResponseUri != null)
                        payload.Add("ResponseUri", webException.Response.ResponseUri);
                    if (webException.Response != null && webException.Response.ResponseUri != null && webException.Response.ResponseUri.AbsoluteUri != null)
                        payload.Add("AbsoluteUri", webException.Response.ResponseUri.AbsoluteUri);
                    payload.Add("ExceptionMessage", exception.Message);
                    payload.Add("IsInnerMostException", exception.InnerException == null);
                    RuntimeServiceClient.Instance.ReportMetricsAsync("WebExceptionFound", payload);
                }
                exception = exception.InnerException;
            }
        }

        /// <summary>
        /// Logs issues with the Response Uris
        /// </summary>
        /// <param name="issueType">  Type of the issue</param>
        private void LogExceptionIssueAsync(string issueType)
        {
            var payload = PayloadFactory.GetEnvironmentDataPayload();
            RuntimeServiceClient.Instance.ReportMetricsAsync(issueType, payload);
        }

        #endregion Private Methods
    }
}
