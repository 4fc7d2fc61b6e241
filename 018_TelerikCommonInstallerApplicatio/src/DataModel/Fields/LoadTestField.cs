/*
 * Collects load-test configuration and renders it as space-separated PROPERTY="value" installer
 * arguments. Host, port and database name start from the field info and integrated security starts
 * as true; callers set the rest before GetArguments runs. The configuration mode picks the branch:
 * agent-only mode emits the controller host and port, while any other mode emits the SQL choice
 * and, when SQL is to be configured, the connection settings.
 */
using System.Text;
using Telerik.CommonInstaller.DataModels.Installation;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class LoadTestField : Field
    {
        /// <summary>
        /// Each format wraps its value in double quotes; the values themselves are inserted as they
        /// are.
        /// </summary>
        private const string LoadConfigModeFormatString = @"LOAD_CONFIG_MODE=""{0}""";
        private const string ControllerHostFormatString = @"CONTROLLER_HOST=""{0}""";
        private const string ControllerPortFormatString = @"CONTROLLER_PORT=""{0}""";
        private const string SqlChoiceFormatString = @"SQL_CHOICE=""{0}""";
        private const string DataSourceFormatString = @"DATA_SOURCE=""{0}""";
        private const string DbNameFormatString = @"DB_NAME=""{0}""";
        private const string IntegratedSecurityFormatString = @"INTEGRATED_SECURITY=""{0}""";
        private const string UsernameFormatString = @"SQL_DB_USERNAME=""{0}""";
        private const string PasswordFormatString = @"SQL_DB_PASSWORD=""{0}""";

        /// <summary>
        /// Values written to SQL_CHOICE, chosen by ShouldConfigureSqlServer.
        /// </summary>
        private const string ConfigureSqlOption = "ChooseSql";
        private const string DoNotConfigureSqlOption = "NoSql";
        private const string CommandLineSeparator = " ";

        public LoadTestField(LoadTestFieldInfo fieldInfo) : base(fieldInfo)
        {
            DatabaseName = fieldInfo.DatabaseName;
            AgentHost = fieldInfo.AgentHost;
            AgentPort = fieldInfo.AgentPort;
            IntegratedSecurity = true; //The default value is true
        }

        public string DatabaseName { get; set; }

        public string AgentHost { get; set; }

        public int AgentPort { get; set; }

        public LoadConfigMode LoadConfigMode { get; set; }

        public bool ShouldConfigureSqlServer { get; set; }

        public string SqlServer { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }

        public bool IntegratedSecurity { get; set; }

        public override string GetArguments()
        {
            var argumentsBuilder = new StringBuilder();
            // The enum member name goes straight into LOAD_CONFIG_MODE, so renaming a member
            // changes the argument that is produced.
            argumentsBuilder.Append(string.Format(LoadConfigModeFormatString, LoadConfigMode.ToString()));
            argumentsBuilder.Append(CommandLineSeparator);

            // Example: AgentOnly with host h1 and port 8080 gives LOAD_CONFIG_MODE="AgentOnly"
            // CONTROLLER_HOST="h1" CONTROLLER_PORT="8080".
            if (LoadConfigMode == LoadConfigMode.AgentOnly)
            {
                argumentsBuilder.Append(string.Format(ControllerHostFormatString, AgentHost));
                argumentsBuilder.Append(CommandLineSeparator);
                argumentsBuilder.Append(string.Format(ControllerPortFormatString, AgentPort));
            }
            else
            {
                // With ShouldConfigureSqlServer false the output ends here, as
                // LOAD_CONFIG_MODE="{mode}" SQL_CHOICE="NoSql".
                argumentsBuilder.Append(string.Format(SqlChoiceFormatString, ShouldConfigureSqlServer ? ConfigureSqlOption : DoNotConfigureSqlOption));
                
                if (ShouldConfigureSqlServer){
                    argumentsBuilder.Append(CommandLineSeparator);
                    argumentsBuilder.Append(string.Format(DataSourceFormatString, SqlServer));
                    argumentsBuilder.Append(CommandLineSeparator);
                    argumentsBuilder.Append(string.Format(DbNameFormatString, DatabaseName));
                    argumentsBuilder.Append(CommandLineSeparator);
                    // bool.ToString yields True or False with a capital first letter.
                    argumentsBuilder.Append(string.Format(IntegratedSecurityFormatString, IntegratedSecurity.ToString()));
                    // Username and password are emitted only for SQL authentication, that is, when
                    // integrated security is off.
                    if (!IntegratedSecurity)
                    {
                        argumentsBuilder.Append(CommandLineSeparator);
                        argumentsBuilder.Append(string.Format(UsernameFormatString, Username));
                        argumentsBuilder.Append(CommandLineSeparator);
                        argumentsBuilder.Append(string.Format(PasswordFormatString, Password));
                    }
                }
            }

            return argumentsBuilder.ToString();
        }
    }
}
