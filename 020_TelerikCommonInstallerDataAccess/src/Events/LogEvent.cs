/*
 * Generic envelope that pairs any ILogEvent payload with a session id, a source label and the
 * payload's log type string.
 */
using System;

namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class LogEvent<TEvent> where TEvent : ILogEvent
    {
        public LogEvent(Guid sessionId, TEvent data, string source)
        {
            this.SessionId = sessionId;
            // Type is read once from the payload at construction, so replacing Data later leaves
            // Type unchanged.
            this.Type = data.GetLogType();
            this.Data = data;
            this.Source = source;
        }

        public string Type { get; set; }
        public Guid SessionId { get; set; }
        public string Source { get; set; }
        public TEvent Data { get; set; }
    }
}
