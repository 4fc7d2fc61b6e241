/*
 * Holds five timeout values for an HTTP listener and copies them onto a listener's
 * HttpListenerTimeoutManager when ApplySettings is called.
 */
using System;
using System.Net;

namespace Telerik.Sso
{
    internal class HttpListenerTimeoutManagerSettings
    {
        /// <summary>
        /// The fields are readonly, so an instance is fixed after construction and can be applied
        /// to more than one manager.
        /// </summary>
        private readonly TimeSpan entityBody;
        private readonly TimeSpan drainEntityBody;
        private readonly TimeSpan requestQueue;
        private readonly TimeSpan idleConnection;
        private readonly TimeSpan headerWait;

        /// <summary>
        /// One value fills all five timeouts; for example, TimeSpan.FromSeconds(30) gives 30
        /// seconds for each.
        /// </summary>
        public HttpListenerTimeoutManagerSettings(TimeSpan generalTimeout)
            : this(generalTimeout, generalTimeout, generalTimeout, generalTimeout, generalTimeout)
        {
        }

        public HttpListenerTimeoutManagerSettings(TimeSpan entityBodyTimeout,
            TimeSpan drainEntityBodyTimeout, TimeSpan requestQueueTimeout,
            TimeSpan idleConnectionTimeout, TimeSpan headerWaitTimeout)
        {
            this.entityBody = entityBodyTimeout;
            this.drainEntityBody = drainEntityBodyTimeout;
            this.requestQueue = requestQueueTimeout;
            this.idleConnection = idleConnectionTimeout;
            this.headerWait = headerWaitTimeout;
        }

        /// <summary>
        /// Each stored value goes to the matching property of the given manager. No range check
        /// happens here, so any check is left to the manager's setters.
        /// </summary>
        internal void ApplySettings(HttpListenerTimeoutManager httpListenerTimeoutManager)
        {
            httpListenerTimeoutManager.RequestQueue = this.requestQueue;
            httpListenerTimeoutManager.HeaderWait = this.headerWait;
            httpListenerTimeoutManager.EntityBody = this.entityBody;
            httpListenerTimeoutManager.DrainEntityBody = this.drainEntityBody;
            httpListenerTimeoutManager.IdleConnection = this.idleConnection;
        }
    }
}
