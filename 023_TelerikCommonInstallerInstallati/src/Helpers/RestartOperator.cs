/*
 * Holds a single process-wide flag that says a restart is needed, plus the title of the operation
 * that asked for it. Prerequisite steps write it through SetRestartRequired, and
 * RestardRequiredHelper reads it.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    public class RestartOperator
    {
        private static readonly RestartOperator InstanceObj = new RestartOperator();
        /// <summary>
        /// Guards both fields together, so a reader never sees the flag and the reason from
        /// different writes.
        /// </summary>
        private readonly object lockObj = new object();
        private bool restartRequired;
        private string reason;

        private RestartOperator()
        {
        }

        public static RestartOperator Instance => InstanceObj;

        public bool RestartRequired
        {
            get
            {
                lock (this.lockObj)
                {
                    return this.restartRequired;
                }
            }
        }

        public string Reason
        {
            get
            {
                lock (this.lockObj)
                {
                    return this.reason;
                }
            }
        }

        /// <summary>
        /// The flag only ever turns on; no member here clears it. A later call replaces the reason,
        /// so only the latest title is kept.
        /// </summary>
        public void SetRestartRequired(string operationTitle)
        {
            lock (this.lockObj)
            {
                this.restartRequired = true;
                this.reason = operationTitle;
            }
        }
    }
}
