/*
 * Log event naming the way the user authenticated.
 */
namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class UserAuthentication : ILogEvent
    {
        /// <summary>
        /// These are the intended AuthenticationType values, but the constructor accepts any string
        /// without checking it against them.
        /// </summary>
        public const string LoginType = "Login";
        public const string RegistrationType = "Registration";

        public UserAuthentication(string authenticationType)
        {
            this.AuthenticationType = authenticationType;
        }

        public string AuthenticationType { get; private set; }

        public string GetLogType()
        {
            return "UserAuthentication";
        }
    }
}
