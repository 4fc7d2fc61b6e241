/*
 * Carries the SQL Server address, the authentication mode and the credentials entered for a
 * connection, plus two detection results that default to Yes. The strings start empty rather than
 * null, and Clone copies every value so that an edited copy leaves the original unchanged.
 */
using System.Data.SqlClient;

using Telerik.CommonInstaller.Application.Helpers;

using Telerik.CommonInstaller.DataModels.Detection;

namespace Telerik.CommonInstaller.Application.DataModel
{
    public class SqlServerConnectionInfo
    {
        private const string ServerFoundDefaultValue = "Yes";
        private const string ServerStatusOkDefaultValue = "Yes";

        private string serverFound;
        private string serverStatusOk;

        public SqlServerConnectionInfo()
        {
            SqlServer = string.Empty;
            SqlServerAuthenticationLoginId = string.Empty;
            SqlServerAuthenticationPassword = string.Empty;
        }

        public string SqlServer { get; set; }

        public string SqlServerAuthenticationLoginId { get; set; }

        public string SqlServerAuthenticationPassword { get; set; }

        public SqlServerAuthenticationMode AuthenticationMode { get; set; }

        /// <summary>
        /// A null or empty stored value reads as Yes, so setting an empty string restores the
        /// default.
        /// </summary>
        public string ServerFound
        {
            get
            {
                if (string.IsNullOrEmpty(serverFound))
                {
                    return ServerFoundDefaultValue;
                }

                return serverFound;
            }
            set
            {
                serverFound = value;
            }
        }

        /// <summary>
        /// Follows the same rule as ServerFound: an unset or empty value reads as Yes.
        /// </summary>
        public string ServerStatusOk
        {
            get
            {
                if (string.IsNullOrEmpty(serverStatusOk))
                {
                    return ServerStatusOkDefaultValue;
                }

                return serverStatusOk;
            }
            set
            {
                serverStatusOk = value;
            }
        }

        /// <summary>
        /// Copies the backing fields of ServerFound and ServerStatusOk rather than their
        /// properties, so an unset value stays unset in the clone instead of becoming an explicit
        /// Yes.
        /// </summary>
        public SqlServerConnectionInfo Clone()
        {
            return new SqlServerConnectionInfo
            {
                SqlServer = this.SqlServer,
                SqlServerAuthenticationLoginId = this.SqlServerAuthenticationLoginId,
                SqlServerAuthenticationPassword = this.SqlServerAuthenticationPassword,
                AuthenticationMode = this.AuthenticationMode,
                serverFound = this.serverFound,
                serverStatusOk = this.serverStatusOk
            };
        }
    }
}
