/*
 * Base for operation descriptions. It holds the space-separated argument string that subclasses
 * build up, and a logging flag that starts enabled.
 */
namespace Telerik.CommonInstaller.Installation.Msi
{
    public abstract class MsiOperationInfo
    {
        private const string ArgumtentsDelimiter = " ";

        public MsiOperationInfo()
        {
            this.Arguments = string.Empty;
            this.LoggingEnabled = true;
        }

        public string Arguments { get; protected set; }

        public bool LoggingEnabled { get; set; }

        /// <summary>
        /// Null or empty arguments are ignored. The first real argument is stored alone and later
        /// ones follow a single space, so "A=1" then "B=2" gives "A=1 B=2" with no leading space.
        /// </summary>
        protected void AppendArgument(string argument)
        {
            if (string.IsNullOrEmpty(argument))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.Arguments))
            {
                this.Arguments = argument;
                return;
            }

            this.Arguments = this.Arguments + MsiOperationInfo.ArgumtentsDelimiter + argument;
        }
    }
}
