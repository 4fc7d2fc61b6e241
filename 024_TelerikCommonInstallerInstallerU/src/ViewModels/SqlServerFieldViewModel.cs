/*
 * The SQL Server the demos of the selected products install their databases to: one server for
 * every SqlServerField of those products. Validate tries a connection (while configuration is
 * required) and keeps the failure's message and details for the error dialog; UpdateField writes
 * the server and what validation found into every field.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    /// <summary>
    /// Every SqlServerField shares one connection info here, and Validate must run before
    /// UpdateField. UpdateField writes Yes or No from whatever errors the last Validate left in the
    /// container.
    /// </summary>
    public class SqlServerFieldViewModel : ViewModelBase
    {
        /// <summary>
        /// Both the error key and the property name raised for the server box; through the
        /// IDataErrorInfo indexer a binding on "SqlServer" gets the validation message.
        /// </summary>
        private const string SqlServerPropertyName = "SqlServer";
        private const string MissingSqlServerError = "Please specify a SQL Server instance.";
        private const string ConnectionFailedErrorFormatString = "Cannot connect to SQL Server {0}.";
        private const string FieldValueYes = "Yes";
        private const string FieldValueNo = "No";

        /// <summary>
        /// ToList takes a snapshot, so later changes to the sequence passed to the constructor do
        /// not reach this list.
        /// </summary>
        private readonly IList<SqlServerField> fields;
        private readonly ISqlServerInteractionValidator validator = new SqlServerInteractionValidator();
        /// <summary>
        /// The one object that SqlServer, UseSqlServerAuthentication, LoginId and Password edit.
        /// UpdateField gives each field the result of Clone rather than this instance.
        /// </summary>
        private readonly SqlServerConnectionInfo connectionInfo = new SqlServerConnectionInfo();
        private bool isSqlServerConfigurationRequired = true;

        public SqlServerFieldViewModel(IEnumerable<SqlServerField> fields)
        {
            this.fields = fields.ToList();
            this.LocalInstances = SqlServerInstanceLister.GetLocalInstances();
            // If no local instance is listed, FirstOrDefault yields null and the machine name
            // becomes the default server.
            this.SqlServer = this.LocalInstances.FirstOrDefault() ?? SqlServerInstanceLister.LocalMachineName;
        }

        public IList<string> LocalInstances { get; private set; }

        public string SqlServer
        {
            get { return this.connectionInfo.SqlServer; }
            set
            {
                this.connectionInfo.SqlServer = value;
                this.RaisePropertyChanged(SqlServerPropertyName);
            }
        }

        public bool UseSqlServerAuthentication
        {
            get { return this.connectionInfo.AuthenticationMode == SqlServerAuthenticationMode.SqlServer; }
            set
            {
                this.connectionInfo.AuthenticationMode = value ? SqlServerAuthenticationMode.SqlServer : SqlServerAuthenticationMode.Windows;
                this.RaisePropertyChanged(nameof(this.UseSqlServerAuthentication));
            }
        }

        public string LoginId
        {
            get { return this.connectionInfo.SqlServerAuthenticationLoginId; }
            // Unlike SqlServer, LoginId and Password raise no PropertyChanged, so a view does not
            // hear of changes made here.
            set { this.connectionInfo.SqlServerAuthenticationLoginId = value; }
        }

        public string Password
        {
            get { return this.connectionInfo.SqlServerAuthenticationPassword; }
            set { this.connectionInfo.SqlServerAuthenticationPassword = value; }
        }

        public bool IsSqlServerConfigurationRequired
        {
            get
            {
                return this.isSqlServerConfigurationRequired;
            }

            set
            {
                if (this.isSqlServerConfigurationRequired == value)
                {
                    return;
                }

                this.isSqlServerConfigurationRequired = value;
                this.RaisePropertyChanged(nameof(this.IsSqlServerConfigurationRequired));
            }
        }

        public bool IgnoreValidationError
        {
            // True only when every field ignores validation errors; with no fields at all, All
            // returns true.
            get { return this.fields.All(f => f.IgnoreValidationError); }
        }

        public string SQLErrorExceptionMessage { get; private set; }

        public string SQLErrorExceptionDetails { get; private set; }

        public void Validate()
        {
            // Every run starts from no field error, no form error and no exception text, so a
            // failure from an earlier attempt does not linger after a later success.
            this.ClearAllErrors();
            this.Error = null;
            this.SQLErrorExceptionMessage = null;
            this.SQLErrorExceptionDetails = null;

            // When configuration is not required nothing is checked, no error remains, and
            // UpdateField then writes Yes.
            if (this.IsSqlServerConfigurationRequired)
            {
                // A blank or whitespace-only server name counts as missing, and no connection is
                // attempted.
                if (string.IsNullOrWhiteSpace(this.SqlServer))
                {
                    this.SetValidationError(MissingSqlServerError);
                }
                else
                {
                    // The test uses the current connection info, including the authentication mode
                    // and the login and password set through the properties.
                    var outcome = this.validator.TestConnection(this.connectionInfo);
                    if (!outcome.Success)
                    {
                        this.SQLErrorExceptionMessage = outcome.ExceptionMessage;
                        this.SQLErrorExceptionDetails = outcome.ExceptionStackTrace;
                        // The exception text is stored before the error is set, so it is ready
                        // when the error is shown.
                        this.SetValidationError(this.GetConnectionFailedError());
                    }
                }
            }

            // Raised even when the value did not change, so a binding queries the indexer again
            // and shows or hides the server error.
            this.RaisePropertyChanged(SqlServerPropertyName);
        }

        public void UpdateField()
        {
            // ServerFound and ServerStatusOk always get the same value; there is no case where one
            // is Yes and the other No.
            var serverOk = this.ContainsErrors ? FieldValueNo : FieldValueYes;
            foreach (var field in this.fields)
            {
                var fieldConnectionInfo = this.connectionInfo.Clone();
                fieldConnectionInfo.ServerFound = serverOk;
                fieldConnectionInfo.ServerStatusOk = serverOk;
                field.SqlServerConnectionInfo = fieldConnectionInfo;
            }
        }

        private string GetConnectionFailedError()
        {
            // Takes the first non-empty ValidationErrorMessage in field order. For messages null,
            // "" and "X" the result is "X"; if none is found and the server is DBHOST, the result
            // is "Cannot connect to SQL Server DBHOST.".
            var fieldMessage = this.fields.Select(f => f.ValidationErrorMessage).FirstOrDefault(m => !string.IsNullOrEmpty(m));
            return fieldMessage ?? string.Format(ConnectionFailedErrorFormatString, this.SqlServer);
        }

        private void SetValidationError(string message)
        {
            // Sets both the field error that the server box binds to and the form-level Error.
            this.SetError(SqlServerPropertyName, message);
            this.Error = message;
        }
    }
}
