/*
 * Holds the connection details chosen for a SQL Server and renders them as installer properties,
 * using the property names the field info configures. The constructor starts with a fresh
 * SqlServerConnectionInfo and reads the ignore-validation flag and the error message from the
 * field info. Callers edit or replace the connection info before GetArguments runs. Only
 * properties with a configured name are written.
 */
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.Installation.Helpers;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class SqlServerField : Field
    {
        private readonly bool ignoreValidationError;

        public SqlServerField(SqlServerInputFieldInfo fieldInfo) : base(fieldInfo)
        {
            SqlServerConnectionInfo = new SqlServerConnectionInfo();

            // Text that does not parse as a boolean, including null, leaves the flag false.
            bool.TryParse(fieldInfo.IgnoreValidationError, out ignoreValidationError);
            ValidationErrorMessage = fieldInfo.ValidationErrorMessage;
        }

        public SqlServerConnectionInfo SqlServerConnectionInfo { get; set; }

        public bool IgnoreValidationError
        {
            get { return ignoreValidationError; }
        }

        public string ValidationErrorMessage { get; private set; }

        public override string GetArguments()
        {
            var currentFieldInfo = (SqlServerInputFieldInfo)FieldInfo;
            var argumentsContainer = new ArgumentsContainer();

            // ServerFound and ServerStatusOk read as Yes from SqlServerConnectionInfo when unset,
            // so these two properties always carry a value.
            TrySetValue(currentFieldInfo.ServerFoundProperty, SqlServerConnectionInfo.ServerFound, argumentsContainer);
            TrySetValue(currentFieldInfo.ServerStatusOkProperty, SqlServerConnectionInfo.ServerStatusOk, argumentsContainer);
            TrySetValue(currentFieldInfo.ServerAddressProperty, SqlServerConnectionInfo.SqlServer, argumentsContainer);

            // SQL authentication writes Yes plus the login and password; any other mode writes
            // only No and sends no credentials.
            if (SqlServerConnectionInfo.AuthenticationMode == SqlServerAuthenticationMode.SqlServer)
            {
                TrySetValue(currentFieldInfo.ServerAuthenticationProperty, "Yes", argumentsContainer);
                TrySetValue(currentFieldInfo.UsernameProperty, SqlServerConnectionInfo.SqlServerAuthenticationLoginId, argumentsContainer);
                TrySetValue(currentFieldInfo.PasswordProperty, SqlServerConnectionInfo.SqlServerAuthenticationPassword, argumentsContainer);
            }
            else
            {
                TrySetValue(currentFieldInfo.ServerAuthenticationProperty, "No", argumentsContainer);
            }

            return argumentsContainer.ToString();
        }

        /// <summary>
        /// Values are stored only under non-empty property names, so an unconfigured property
        /// simply drops out.
        /// </summary>
        private static void TrySetValue(string propertyName, string value, ArgumentsContainer container)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            container[propertyName] = value;
        }
    }
}
