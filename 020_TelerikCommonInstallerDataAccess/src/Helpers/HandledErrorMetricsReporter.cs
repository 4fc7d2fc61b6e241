/*
 * Reports an error that the program caught and carried on from: the error's category and innermost
 * exception go to the web service as an error report of type "HandledError".
 */
using System;

namespace Telerik.CommonInstaller.DataAccess.Helpers
{
    public class HandledErrorMetricsReporter
    {
        private const string HandledErrorType = "HandledError";

        private readonly RuntimeServiceClient runtimeServiceClient;

        public HandledErrorMetricsReporter()
        {
        }

        public HandledErrorMetricsReporter(RuntimeServiceClient runtimeServiceClient)
        {
            this.runtimeServiceClient = runtimeServiceClient;
        }

        // Without a client of its own the reporter takes the shared one when it reports, so it can be
        // created before the service is initialized.
        private RuntimeServiceClient ServiceClient
        {
            get { return this.runtimeServiceClient ?? RuntimeServiceClient.Instance; }
        }

        public void Report(Exception e, string errorCategory)
        {
            this.ServiceClient.ReportError(HandledErrorType, PayloadFactory.GetHandledErrorPayload(e, errorCategory));
        }

        public void ReportAsync(Exception e, string errorCategory)
        {
            this.ServiceClient.ReportErrorAsync(HandledErrorType, PayloadFactory.GetHandledErrorPayload(e, errorCategory));
        }
    }
}
