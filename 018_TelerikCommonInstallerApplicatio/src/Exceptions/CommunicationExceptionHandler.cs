/*
 * Re-raises the runtime service client's web exception events as events of this object, so
 * listeners attach here rather than to the client. The constructor subscribes straight away and
 * nothing here unsubscribes, so the client keeps this handler reachable for as long as the client
 * lives.
 */
using System;
using Telerik.CommonInstaller.DataAccess;

namespace Telerik.CommonInstaller.Application.Exceptions
{
    public class CommunicationExceptionHandler
    {
        private readonly RuntimeServiceClient runtimeServiceClient;

        public event EventHandler<DataAccess.ErrorEventArgs> WebExceptionOccurred;

        public CommunicationExceptionHandler(RuntimeServiceClient runtimeServiceClient)
        {
            this.runtimeServiceClient = runtimeServiceClient;
            // Subscribes before any listener exists. Events the client raises before anyone
            // attaches to WebExceptionOccurred are dropped.
            this.runtimeServiceClient.WebExceptionOccurred += DataAccess_WebExceptionOccurred;
        }

        public static CommunicationExceptionHandler CreateDefault()
        {
            // Wires the handler to the shared client instance.
            return new CommunicationExceptionHandler(RuntimeServiceClient.Instance);
        }

        private void DataAccess_WebExceptionOccurred(object sender, DataAccess.ErrorEventArgs e)
        {
            RaiseWebExceptionOccurred(e);
        }

        private void RaiseWebExceptionOccurred(DataAccess.ErrorEventArgs args)
        {
            // With no subscribers the event args are silently discarded.
            if (WebExceptionOccurred != null)
            {
                this.WebExceptionOccurred(this, args);
            }
        }
    }
}
