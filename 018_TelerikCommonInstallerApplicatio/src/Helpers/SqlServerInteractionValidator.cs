/*
 * Checks a SQL Server described by SqlServerConnectionInfo: whether a connection opens, whether
 * the login may create databases, whether a named database exists, and whether the server meets a
 * minimum version. Every check builds its connection string through GetConnectionString, so all of
 * them use the same authentication and timeout settings. TestConnection turns any exception into a
 * failed outcome, while the version methods let exceptions from opening a connection propagate.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System;
    using System.Data.SqlClient;
    using Telerik.CommonInstaller.Application.DataModel;

    public class SqlServerInteractionValidator : ISqlServerInteractionValidator
    {
        public SQLConnectionTestOutcome TestConnection(SqlServerConnectionInfo data)
        {
            try
            {
                using (var connection = new SqlConnection(GetConnectionString(data)))
                {
                    // Opening and then disposing the connection is the whole test; no query is
                    // run.
                    connection.Open();
                }

                return new SQLConnectionTestOutcome
                {
                    Success = true
                };
            }
            catch (Exception e)
            {
                // The outcome carries the exception's message and stack trace instead of the
                // exception object.
                return new SQLConnectionTestOutcome
                {
                    Success = false,
                    ExceptionMessage = e.Message,
                    ExceptionStackTrace = e.StackTrace
                };
            }
        }

        public bool CheckCanCreateDatabase(SqlServerConnectionInfo data)
        {
            return SqlServerQueries.SqlServerQueries.CheckPermissions(GetConnectionString(data));
        }

        public bool CheckDatabaseExists(SqlServerConnectionInfo data, string databaseName)
        {
            var conStr = GetConnectionString(data);
            return SqlServerQueries.SqlServerQueries.CheckDatabaseExists(databaseName, conStr);
        }

        public bool CheckServerVersion(SqlServerConnectionInfo data, Version minimumVersion)
        {
            using (var connection = new SqlConnection(GetConnectionString(data)))
            {
                // The version itself is read by GetServerVersion over a second connection of its
                // own.
                connection.Open();

                if (GetServerVersion(data) >= minimumVersion)
                {
                    return true;
                }

                return false;
            }
        }

        public Version GetServerVersion(SqlServerConnectionInfo data)
        {
            using (var connection = new SqlConnection(GetConnectionString(data)))
            {
                connection.Open();

                // ServerVersion is a dotted string such as 15.00.2000, which parses here into
                // 15.0.2000.
                return new Version(connection.ServerVersion);
            }
        }

        private string GetConnectionString(SqlServerConnectionInfo data)
        {
            var csb = new SqlConnectionStringBuilder();

            csb.DataSource = data.SqlServer;
            // Windows mode uses integrated security for the current account; any other mode sends
            // the SQL login and password.
            if (data.AuthenticationMode == SqlServerAuthenticationMode.Windows)
            {
                csb.IntegratedSecurity = true;
            }
            else
            {
                csb.UserID = data.SqlServerAuthenticationLoginId;
                csb.Password = data.SqlServerAuthenticationPassword;
            }
            
            // Connection attempts give up after 15 seconds.
            csb.ConnectTimeout = 15;

            return csb.ConnectionString;
        }
    }
}
