/*
 * Fluent builders for events. Create must come first because it attaches the reporter that Report
 * needs, and the With methods then fill fields before Report sends the event. WithError and
 * ForSegment return the base types, so only base-type methods can follow them in a chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public static class EventsExtensions
    {
        public static TEvent Create<TEvent>(this Action<DownloadEvent> eventReporter, DownloadContext context) where TEvent : DownloadEvent, new()
        {
            var @event = new TEvent();
            @event.Reporter = eventReporter;
            @event.Context = context;

            return @event;
        }

        /// <summary>
        /// The message is always passed through string.Format, even with no arguments, so literal
        /// braces must be doubled. For example, "Resuming download for {0}" with a Uri gives the
        /// text followed by that Uri.
        /// </summary>
        public static TEvent WithMessage<TEvent>(this TEvent @event, string message, params object[] formatArgs) where TEvent : DownloadEvent, new()
        {
            @event.Message = string.Format(message, formatArgs);
            return @event;
        }

        public static ErrorEvent WithError(this ErrorEvent @event, Exception ex)
        {
            @event.Exception = ex;
            return @event;
        }

        public static DownloadFailedEvent WithErrors(this DownloadFailedEvent @event, IEnumerable<Exception> errors)
        {
            // ToArray evaluates a lazy sequence, such as the SelectMany in Start, once, at this
            // point.
            @event.Errors = errors.ToArray();
            return @event;
        }

        public static SegmentEvent ForSegment(this SegmentEvent @event, Segment segment)
        {
            @event.Segment = segment;
            return @event;
        }

        public static DownloadProgressEvent WithProgress(this DownloadProgressEvent @event, double progress)
        {
            @event.Progress = progress;
            return @event;
        }

        public static DownloadProgressEvent WithDownloadSpeed(this DownloadProgressEvent @event, long currentDownloadSpeedInKBPS)
        {
            @event.CurrentDownloadSpeedInKBPS = currentDownloadSpeedInKBPS;
            return @event;
        }

        public static DownloadRetryingEvent WithArguments(this DownloadRetryingEvent @event, RetryingEventArgs retryingArguments)
        {
            @event.RetryingArguments = retryingArguments;
            return @event;
        }
    }
}
