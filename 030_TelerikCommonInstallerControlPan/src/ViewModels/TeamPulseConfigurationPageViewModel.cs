/*
 * Backs a setup-wizard page that edits a working copy of the application configuration: the
 * Windows service credentials, the SQL Server target and its authentication mode, or a request to
 * install a new local SQL Server instance. Property setters write straight into that copy and run
 * per-field required checks. ValidateConfiguration runs the full chain in order: the forms, then a
 * Windows impersonation test, then server queries through ISqlServerInteractionValidator, stopping
 * at the first failure. Results flow from the error store into ConnectionOk, the two error texts
 * and the two message-visibility flags. The copy reaches the field only when UpdateFields runs,
 * which also sets up the optional SQL Server installer package.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
	/// <summary>
	/// Uses inherited members not declared here, including Field, SetError, ClearError,
	/// ClearAllErrors, ContainsErrors, the string indexer that reads the error stored under a key,
	/// RaisePropertyChanged, MainDispatcher and Busy.
	/// </summary>
	public class TeamPulseConfigurationPageViewModel : FieldConfigurationPageViewModelBase<TeamPulseInputField>
	{
		#region Constants

		/// <summary>
		/// Filled with the name from GetReadableFieldName, so an empty login field gives "Username
		/// is required".
		/// </summary>
		private const string RequiredFieldFormatString = "{0} is required";

		private const string TeamPulseDatabaseName = "TEAMPULSE";
		/// <summary>
		/// Parsed once into minimumSqlServerVersion, which both filters the local instance list and
		/// is passed to the server version check.
		/// </summary>
		private const string MinimumSqlServerVersion = "10.0.0.0";

		#region Property names

		// TeamPulse configuration properties
		private const string ApplicationAuthenticationModeProperty = "ApplicationAuthenticationMode";
		private const string WindowsAuthenticationDomainProperty = "WindowsAuthenticationDomain";
		private const string WindowsAuthenticationLoginIdProperty = "WindowsAuthenticationLoginId";
		private const string WindowsAuthenticationPasswordProperty = "WindowsAuthenticationPassword";
		private const string SqlServerAdditionalSoftwareIsAvailableProperty = "SqlServerAdditionalSoftwareIsAvailable";
		private const string SqlServerInstallationBlockingIssuesProperty = "SqlServerInstallationBlockingIssues";
		private const string InstallNewSqlInstanceProperty = "InstallNewSqlInstance";

		private const string SqlServerProperty = "SqlServer";
		private const string DatabaseAuthenticationModeProperty = "DatabaseAuthenticationMode";
		private const string SqlServerAuthenticationLoginIdProperty = "SqlServerAuthenticationLoginId";
		private const string SqlServerAuthenticationPasswordProperty = "SqlServerAuthenticationPassword";
		private const string ConnectionOkProperty = "ConnectionOk";
		private const string SqlConnectionErrorProperty = "SqlConnectionError";
		private const string TestConnectionBusyProperty = "TestConnectionBusy";
		private const string SqlSettingsValidationMessageVisibleProperty = "SqlSettingsValidationMessageVisible";
		private const string WindowsCredentialsErrorProperty = "WindowsCredentialsError";
		private const string WindowsCredentialsValidationMessageVisibleProperty = "WindowsCredentialsValidationMessageVisible";

		/// <summary>
		/// Error keys for whole groups rather than single properties: server-check failures are
		/// stored under SqlSettingsFields and impersonation failures under
		/// WindowsCredentialsFields, alongside the per-property keys above.
		/// </summary>
		private const string SqlSettingsFields = "SqlSettingsFields";
		private const string WindowsCredentialsFields = "WindowsCredentialsFields";

		#endregion

		/// <summary>
		/// Passed to the collation test and also inserted into its error message.
		/// </summary>
		private const string RequiredCollation = "SQL_Latin1_General_CP1_CI_AS";
		private const string IdentityImpersonationError = "Identity impersonation failed. Please verify Windows credentials and try again.";
		#region Error messages

		private const string SupportedVersionsErrorFormatString = 
			"The version of SQL Server you are connecting to {0} is not compatible with TeamPulse. SQL Server 2008 or newer is required.";

		private const string CollationErrorFormatString =
			"The SQL Server you are connecting to does not support a collation value compatible with TeamPulse. '{0}' collation is required.";
			
		private const string SystemUserError = "Database connection test failed. Failed to get SYSTEM_USER on the server.";
		private const string DatabaseExistanceCheckErrorFormatString = "Failed to check if TeamPulse database exists. {0}";

		private const string PermissionsErrorFormatString =
			"Ensuring permissions in the TeamPulse database failed. The user {0} must be sysadmin of the SQL server or db_owner of the TeamPulse database.";

		private const string PermissionsCheckFailureErrorFormatString = "Ensuring permissions in the TeamPulse database failed. Failed to check the {0} user roles.";

		private const string EnsuringPermissionsErrorFormatString =
			"Ensuring permissions in the TeamPulse database failed. The user {0} must be sysadmin of the SQL server or db_owner of the TeamPulse database.";

		private const string EmptyDatabaseVersionError = "An attempt to read the TeamPulse database version was successful, but the version is empty.";

		private const string HigherDatabaseVersionErrorFormatString =
			"A TeamPulse database with a higher version ({0}) than the version being installed ({1}) already exists.  Note: older versions of TeamPulse cannot be installed on top of newer versions.";

		private const string CheckDatabaseFailureFormatString = "Failed to check the TeamPulse database version. {0}";
		private const string CreateDatabaseErrorFormatString =
			"Create database permission test failed. The user {0} must have the ability to create databases on the selected SQL server (CREATE ANY DATABASE permission)";
		private const string CreateDatabaseCheckErrorFormatString = "Create database permission test failed. Failed to check CREATE ANY DATABASE permission for user {0}.";

		private const string AlterLoginErrorFormatString =
			"Alter any login permission test failed. The user {0} must have the ability to create logins on the selected SQL server (ALTER ANY LOGIN permission).";
		private const string AlterLoginCheckErrorFormatString = "Create database permission test failed. Failed to check ALTER ANY LOGIN permission for user {0}.";
		private const string GenericConnectionErrorMessage = "The server was not found or was not accessible. Verify that the instance name is correct and that SQL Server is configured to allow remote connections.";

		#endregion

		#endregion

		#region Fields

		/// <summary>
		/// Candidate installer packages for a new SQL Server instance; at most one of them may be
		/// applicable and unblocked, see InitializeSqlAdditionalSoftware.
		/// </summary>
		private readonly IEnumerable<SqlServerAdditionalSoftware> additionalSqlServerSoftwareInfos;

		private readonly DelegateCommand validateConnectionCommand;

		/// <summary>
		/// Both collaborators come from the constructor; the shorter constructor supplies the
		/// default implementations.
		/// </summary>
		private readonly IWindowsCredentialsImpersonator windowsCredentialsImpersonator;
		private readonly ISqlServerInteractionValidator sqlServerInteractionValidator;
		private readonly Version minimumSqlServerVersion;

		/// <summary>
		/// Free local instance name picked at construction; used as the connection target and the
		/// installer instance name when InstallNewSqlInstance is set.
		/// </summary>
		private string newSqlServerInstanceName;
		/// <summary>
		/// The one applicable, unblocked package, or null when there is none; after construction it
		/// is null exactly when SqlServerAdditionalSoftwareIsAvailable is false.
		/// </summary>
		private SqlServerAdditionalSoftware sqlServerAdditionalSoftware;

		#endregion

		#region Constructors

		/// <summary>
		/// Uses the default WindowsCredentialsImpersonation and SqlServerInteractionValidator.
		/// </summary>
		public TeamPulseConfigurationPageViewModel(TeamPulseInputField teamPulseField, NavigationEventArgs previousStep, NavigationEventArgs nextStep, IEnumerable<SqlServerAdditionalSoftware> additionalSqlServerSoftwareInfos)
			: this(teamPulseField, previousStep, nextStep, additionalSqlServerSoftwareInfos, new WindowsCredentialsImpersonation(), new SqlServerInteractionValidator())
		{
		}
		
		public TeamPulseConfigurationPageViewModel(TeamPulseInputField teamPulseField, NavigationEventArgs previousStep, NavigationEventArgs nextStep, IEnumerable<SqlServerAdditionalSoftware> additionalSqlServerSoftwareInfos, IWindowsCredentialsImpersonator impersonator, ISqlServerInteractionValidator sqlServerInteractionValidator)
			: base(teamPulseField, previousStep, nextStep)
		{
			// Always executable; the command parameter is passed through to ValidateConnection,
			// which ignores it.
			this.validateConnectionCommand = new DelegateCommand(this.ValidateConnection) { CanExecute = true };

			this.windowsCredentialsImpersonator = impersonator;
			this.sqlServerInteractionValidator = sqlServerInteractionValidator;

			this.minimumSqlServerVersion = new Version(MinimumSqlServerVersion);

			// Edits go to this clone, so Field.Configuration is untouched until UpdateFields
			// copies it back. The clone must exist before the initializers below run, because the
			// SqlServer setter they call writes into it.
			this.configurationInfo = this.Field.Configuration.Clone();
			this.additionalSqlServerSoftwareInfos = additionalSqlServerSoftwareInfos;

			// Must run before InitializeSqlServerInstances, which reads
			// SqlServerAdditionalSoftwareIsAvailable to decide whether to preselect installing a
			// new instance.
			this.InitializeSqlAdditionalSoftware();
			this.InitializeSqlServerInstances();
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Runs the whole validation synchronously on the calling thread. Navigation proceeds only
		/// if every stage passed, and on failure the SQL message area is forced visible.
		/// </summary>
		protected override bool CheckShouldNavigateToNextPage()
		{
			var isOk = this.ValidateConfiguration();

			if (this.ContainsErrors) this.SqlSettingsValidationMessageVisible = true;

			return isOk;
		}

		/// <summary>
		/// Order matters: UpdateTeamPulseConfiguration points the working copy at the new instance
		/// before the copy is cloned into Field.Configuration, so the stored configuration carries
		/// the new instance name and Windows authentication.
		/// </summary>
		protected override void UpdateFields()
		{
			this.UpdateTeamPulseConfiguration();
			this.UpdateNewSqlServerInstallationConfiguration();

			this.Field.Configuration = this.configurationInfo.Clone();
		}

		#endregion

		#region Connectivity functionality

		/// <summary>
		/// Runs ValidateConfiguration on a thread-pool thread through the delegate's BeginInvoke;
		/// the completion callback goes back through MainDispatcher to clear TestConnectionBusy.
		/// While the flag is set, UpdateValidationMessagesVisibility keeps both messages hidden.
		/// </summary>
		protected virtual void ValidateConnection(object param)
		{
			Func<bool> action = this.ValidateConfiguration;
			AsyncCallback asyncCallback = ar => this.MainDispatcher.Invoke(new Action(() => this.TestConnectionBusy = false));

			this.TestConnectionBusy = true;
			action.BeginInvoke(asyncCallback, null);
		}

		/// <summary>
		/// Each stage ends with UpdateConnectionStatus and returns false at the first stage that
		/// leaves an error. In Windows mode the credentials are first tested alone, with no
		/// callback. SQL checks are skipped when a new instance will be installed, since that
		/// server is not there yet. In Windows mode they run inside the impersonated context, so
		/// integrated-security connections are made as the entered account.
		/// </summary>
		protected virtual bool ValidateConfiguration()
		{
			this.ClearAllErrors();

			if (this.configurationInfo.ApplicationAuthenticationMode == TeamPulseApplicationAuthenticationMode.WindowsAuthentication)
			{
				this.ValidateWindowsCredentialsForm();
				this.UpdateConnectionStatus();
				if (this.ContainsErrors) return false;

				this.ValidateWindowsCredentialsImpersonation(null);
				this.UpdateConnectionStatus();
				if (this.ContainsErrors) return false;
			}

			if (!this.InstallNewSqlInstance)
			{
				this.ValidateSqlConnectionForm();
				this.UpdateConnectionStatus();
				if (this.ContainsErrors) return false;

				if (this.ApplicationAuthenticationMode == TeamPulseApplicationAuthenticationMode.WindowsAuthentication)
				{
					this.ValidateWindowsCredentialsImpersonation(this.ValidateSqlSettings);
				}
				else
				{
					this.ValidateSqlSettings();
				}
				this.UpdateConnectionStatus();
				if (this.ContainsErrors) return false;
			}
			
			return true;
		}

		/// <summary>
		/// Impersonates the entered account and runs the optional callback while impersonated. A
		/// context that was obtained is always undone in finally, even if the callback throws. A
		/// failed logon and any exception that escapes the impersonator or the callback are both
		/// recorded under WindowsCredentialsFields.
		/// </summary>
		private void ValidateWindowsCredentialsImpersonation(Action validateSqlSettings)
		{
			WindowsImpersonationContext context = null;

			try
			{
				if (!this.windowsCredentialsImpersonator.ImpersonateValidUser(this.WindowsAuthenticationLoginId,
				                                                              this.WindowsAuthenticationDomain,
				                                                              this.WindowsAuthenticationPassword,
				                                                              out context))
				{
					this.SetError(WindowsCredentialsFields, IdentityImpersonationError);
				}

				if (validateSqlSettings != null)
				{
					validateSqlSettings();
				}
			}
			catch (Exception ex)
			{
				this.SetError(WindowsCredentialsFields, ex.Message);
			}
			finally
			{
				if (context != null)
				{
					this.windowsCredentialsImpersonator.UndoImpersonation(context);
				}
			}
		}

		/// <summary>
		/// ConnectionOk mirrors the error store after every stage. The two error texts are
		/// refreshed only when something failed.
		/// </summary>
		private void UpdateConnectionStatus()
		{
			this.ConnectionOk = !this.ContainsErrors;
			
			if (this.ContainsErrors)
			{
				this.SetWindowsCredentialsError();
				this.SetSqlConnectionError();
			}
		}

		/// <summary>
		/// Field errors take precedence: the first non-empty error of domain, login and password is
		/// shown, otherwise whatever is stored under WindowsCredentialsFields.
		/// </summary>
		private void SetWindowsCredentialsError()
		{
			var error = this.GetWindowsCredentialsFormError();
			if (!string.IsNullOrEmpty(error))
			{
				this.WindowsCredentialsError = error;
				return;
			}

			this.WindowsCredentialsError = this[WindowsCredentialsFields];
		}

		/// <summary>
		/// Same precedence on the SQL side: server, login and password field errors come before the
		/// server-check error under SqlSettingsFields.
		/// </summary>
		private void SetSqlConnectionError()
		{
			var error = this.GetSqlConnectionFormError();
			if (!string.IsNullOrEmpty(error))
			{
				this.SqlConnectionError = error;
				return;
			}

			this.SqlConnectionError = this[SqlSettingsFields];
		}

		/// <summary>
		/// Returns the first recorded required-field error in the order domain, login, password, or
		/// an empty string. For example, with the domain filled and the login empty, the result is
		/// "Username is required".
		/// </summary>
		private string GetWindowsCredentialsFormError()
		{
			if (!string.IsNullOrEmpty(this[WindowsAuthenticationDomainProperty]))
				return this[WindowsAuthenticationDomainProperty];

			if (!string.IsNullOrEmpty(this[WindowsAuthenticationLoginIdProperty]))
				return this[WindowsAuthenticationLoginIdProperty];

			if (!string.IsNullOrEmpty(this[WindowsAuthenticationPasswordProperty]))
				return this[WindowsAuthenticationPasswordProperty];

			return string.Empty;
		}

		private string GetSqlConnectionFormError()
		{
			if (!string.IsNullOrEmpty(this[SqlServerProperty]))
				return this[SqlServerProperty];

			if (!string.IsNullOrEmpty(this[SqlServerAuthenticationLoginIdProperty]))
				return this[SqlServerAuthenticationLoginIdProperty];

			if (!string.IsNullOrEmpty(this[SqlServerAuthenticationPasswordProperty]))
				return this[SqlServerAuthenticationPasswordProperty];

			return string.Empty;
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, the SQL message is visible when ConnectionOk
		/// is set, or when errors exist and SqlConnectionError is non-empty, and in both cases only
		/// while neither TestConnectionBusy nor Busy is set. For example, ConnectionOk true with
		/// both busy flags false makes it visible.
		/// </summary>
		private void UpdateValidationMessagesVisibility()
		{
			this.WindowsCredentialsValidationMessageVisible = this.ContainsErrors &&
												!string.IsNullOrEmpty(this.WindowsCredentialsError) && 
												!this.TestConnectionBusy;

			this.SqlSettingsValidationMessageVisible = (this.ConnectionOk || 
												this.ContainsErrors && !string.IsNullOrEmpty(this.SqlConnectionError)) &&
												!this.TestConnectionBusy && 
												!this.Busy;
		}

		/// <summary>
		/// Each Try step records its own error and returns false, which ends the chain. The
		/// SqlSettingsFields error is cleared only after every check passed. A SqlException that no
		/// step handles becomes the generic server-not-found message; other exceptions show their
		/// own message.
		/// </summary>
		private void ValidateSqlSettings()
		{
			try
			{
				// This step has no try block of its own, so a connection failure here lands in the
				// SqlException catch below.
				if (!this.CheckSqlServerVersion()) return;
				if (!this.TryCheckDatabaseCollation()) return;
				
				var currentUser = string.Empty;
				if (!this.TryGetCurrentUser(out currentUser)) return;

				var teamPulseDatabaseExists = false;
				if (!this.TryCheckTeamPulseDatabaseExists(out teamPulseDatabaseExists)) return;

				// Existing database: the user must be owner or sysadmin, and its stored version
				// must not exceed the product version. New database: the user needs permission to
				// create databases.
				if (teamPulseDatabaseExists)
				{
					if (!this.TryCheckIsUserDatabaseOwnerOrAdmin(currentUser, this.GetTeamPulseConnectionString())) return;
					if (!this.TryCheckDatabaseVersion()) return;
				}
				else
				{
					if (!this.TryCheckCanCreateDatabase(currentUser)) return;
					
					// The login permission is checked only when the application uses SQL
					// authentication while the server connection itself uses Windows
					// authentication.
					if (this.ApplicationAuthenticationMode == TeamPulseApplicationAuthenticationMode.SqlAuthentication &&
						this.configurationInfo.SqlConnectionInfo.AuthenticationMode == SqlServerAuthenticationMode.Win)
					{
						if (!this.TryCheckCanAlterAnyLogin(currentUser)) return;
					}
				}

				this.ClearError(SqlSettingsFields);
			}
			catch (SqlException)
			{
				this.SetError(SqlSettingsFields, GenericConnectionErrorMessage);
			}
			catch (Exception ex)
			{
				this.SetError(SqlSettingsFields, ex.Message);
			}
		}

		private bool CheckSqlServerVersion()
		{
			// Only when the minimum-version test fails is the actual version fetched, by a second
			// query, for the message.
			if (!this.sqlServerInteractionValidator.CheckServerVersion(this.configurationInfo.SqlConnectionInfo, this.minimumSqlServerVersion))
			{
				var version = this.sqlServerInteractionValidator.GetServerVersion(this.configurationInfo.SqlConnectionInfo);

				this.SetError(
					SqlSettingsFields,
					string.Format(SupportedVersionsErrorFormatString, version));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Any exception, not only SqlException, is reported as the same collation error.
		/// </summary>
		private bool TryCheckDatabaseCollation()
		{
			try
			{
				if (!this.sqlServerInteractionValidator.TestDatabaseCollation(this.configurationInfo.SqlConnectionInfo, RequiredCollation))
				{
					this.SetError(
						SqlSettingsFields,
						string.Format(CollationErrorFormatString, RequiredCollation));

					return false;
				}
			}
			catch (Exception)
			{
				this.SetError(
					SqlSettingsFields,
					string.Format(CollationErrorFormatString, RequiredCollation));

				return false;
			}
			return true;
		}

		/// <summary>
		/// currentUser stays empty unless the validator call succeeds; both a false result and any
		/// exception set SystemUserError.
		/// </summary>
		private bool TryGetCurrentUser(out string currentUser)
		{
			currentUser = string.Empty;
			try
			{
				if (!this.sqlServerInteractionValidator.GetCurrentUser(this.configurationInfo.SqlConnectionInfo, out currentUser))
				{
					this.SetError(
						SqlSettingsFields,
						SystemUserError);
					return false;
				}
			}
			catch (Exception)
			{
				this.SetError(
					SqlSettingsFields,
					SystemUserError);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a connection string to the application catalog on the chosen server, with a null
		/// server, login or password turned into an empty string. In Win mode only integrated
		/// security is set; otherwise the SQL login and password are embedded. Used only by the
		/// database-owner check.
		/// </summary>
		private string GetTeamPulseConnectionString()
		{
			var builder = new SqlConnectionStringBuilder
			{
				DataSource = this.SqlServer ?? string.Empty,
				InitialCatalog = "TeamPulse"
			};

			if (this.DatabaseAuthenticationMode == SqlServerAuthenticationMode.Win)
			{
				builder.IntegratedSecurity = true;
				return builder.ConnectionString;
			}
			
			builder.IntegratedSecurity = false;
			builder.UserID = this.SqlServerAuthenticationLoginId ?? string.Empty;
			builder.Password = this.SqlServerAuthenticationPassword ?? string.Empty;
			return builder.ConnectionString;
		}

		/// <summary>
		/// Only SqlException is caught here; anything else reaches the general catch in
		/// ValidateSqlSettings.
		/// </summary>
		private bool TryCheckTeamPulseDatabaseExists(out bool teamPulseDatabaseExists)
		{
			teamPulseDatabaseExists = false;

			try
			{
				teamPulseDatabaseExists = this.sqlServerInteractionValidator.CheckDatabaseExists(this.configurationInfo.SqlConnectionInfo, TeamPulseDatabaseName);
			}
			catch (SqlException sqlException)
			{
				this.SetError(
					SqlSettingsFields,
					string.Format(DatabaseExistanceCheckErrorFormatString, sqlException.Message));

				return false;
			}
			return true;
		}

		/// <summary>
		/// Ownership is checked first, over a connection to the application database. Because of
		/// &amp;&amp; short-circuiting, the sysadmin query runs only when the user is not the
		/// owner. Only SqlException is caught.
		/// </summary>
		private bool TryCheckIsUserDatabaseOwnerOrAdmin(string currentUser, string teamPulseConnectionString)
		{
			try
			{
				if (!this.sqlServerInteractionValidator.CheckIsUserDatabaseOwner(currentUser, teamPulseConnectionString) &&
				    !this.sqlServerInteractionValidator.CheckIsUserDatabaseSysAdmin(this.configurationInfo.SqlConnectionInfo, currentUser))
				{
					this.SetError(
						SqlSettingsFields,
						string.Format(PermissionsErrorFormatString, currentUser));
					return false;
				}
			}
			catch (SqlException)
			{
				this.SetError(
					SqlSettingsFields,
					string.Format(PermissionsCheckFailureErrorFormatString, currentUser));

				return false;
			}
			return true;
		}

		private bool TryCheckDatabaseVersion()
		{
			try
			{
				var version = this.sqlServerInteractionValidator.GetDatabaseVersion(this.configurationInfo.SqlConnectionInfo, TeamPulseDatabaseName);

				if (string.IsNullOrEmpty(version))
				{
					this.SetError(SqlSettingsFields, EmptyDatabaseVersionError);
					return false;
				}

				if (new Version(version) > new Version(this.configurationInfo.ProductVersion))
				{
					this.SetError(
						SqlSettingsFields,
						string.Format(HigherDatabaseVersionErrorFormatString, version, this.configurationInfo.ProductVersion));
					return false;
				}
			}
			catch (SqlException sqlException)
			{
				this.SetError(
					SqlSettingsFields,
					string.Format(CheckDatabaseFailureFormatString, sqlException.Message));

				return false;
			}
			return true;
		}

		/// <summary>
		/// A false result and a SqlException give different messages, both naming currentUser.
		/// </summary>
		private bool TryCheckCanCreateDatabase(string currentUser)
		{
			try
			{
				if (!this.sqlServerInteractionValidator.CheckCanCreateDatabase(this.configurationInfo.SqlConnectionInfo))
				{
					this.SetError(
						SqlSettingsFields,
						string.Format(CreateDatabaseErrorFormatString, currentUser));
					return false;
				}
			}
			catch (SqlException)
			{
				this.SetError(SqlSettingsFields, string.Format(CreateDatabaseCheckErrorFormatString, currentUser));

				return false;
			}
			return true;
		}

		/// <summary>
		/// Only called for a new database with SQL application authentication over a
		/// Windows-authenticated server connection; same two-message pattern as the create-database
		/// check.
		/// </summary>
		private bool TryCheckCanAlterAnyLogin(string currentUser)
		{
			try
			{
				if (!this.sqlServerInteractionValidator.CheckCanAlterAnyLogin(this.configurationInfo.SqlConnectionInfo))
				{
					this.SetError(
						SqlSettingsFields,
						string.Format(AlterLoginErrorFormatString, currentUser));
					return false;
				}
			}
			catch (SqlException)
			{
				this.SetError(
					SqlSettingsFields,
					string.Format(AlterLoginCheckErrorFormatString, currentUser));

				return false;
			}
			return true;
		}

		#endregion

		#region Validation

		/// <summary>
		/// All three fields are checked even if one fails, so every missing field gets its own
		/// error, and then the three notifications are re-raised.
		/// </summary>
		private void ValidateWindowsCredentialsForm()
		{
			this.ValidateWindowsAuthenticationDomain();
			this.ValidateWindowsAuthenticationLoginId();
			this.ValidateWindowsAuthenticationPassword();

			this.RaiseWindowsAuthenticationFieldsChanged();
		}

		/// <summary>
		/// Login and password are checked only in SQL authentication mode, but all three
		/// notifications are raised either way.
		/// </summary>
		private void ValidateSqlConnectionForm()
		{
			this.ValidateSqlServer();
			if (this.DatabaseAuthenticationMode == SqlServerAuthenticationMode.Sql)
			{
				this.ValidateSqlServerAuthenticationLoginId();
				this.ValidateSqlServerAuthenticationPassword();
			}

			this.RaiseSqlServerAuthenticationFieldsChanged();
		}

		private void RaiseWindowsAuthenticationFieldsChanged()
		{
			this.RaisePropertyChanged(WindowsAuthenticationDomainProperty);
			this.RaisePropertyChanged(WindowsAuthenticationLoginIdProperty);
			this.RaisePropertyChanged(WindowsAuthenticationPasswordProperty);
		}

		private void RaiseSqlServerAuthenticationFieldsChanged()
		{
			this.RaisePropertyChanged(SqlServerProperty);
			this.RaisePropertyChanged(SqlServerAuthenticationLoginIdProperty);
			this.RaisePropertyChanged(SqlServerAuthenticationPasswordProperty);
		}

		private void ValidateWindowsAuthenticationDomain()
		{
			this.ValidateIsEmpty(WindowsAuthenticationDomainProperty, this.WindowsAuthenticationDomain);
		}

		private void ValidateWindowsAuthenticationLoginId()
		{
			this.ValidateIsEmpty(WindowsAuthenticationLoginIdProperty, this.WindowsAuthenticationLoginId);
		}

		private void ValidateWindowsAuthenticationPassword()
		{
			this.ValidateIsEmpty(WindowsAuthenticationPasswordProperty, this.WindowsAuthenticationPassword);
		}

		private void ValidateSqlServer()
		{
			this.ValidateIsEmpty(SqlServerProperty, this.SqlServer);
		}

		private void ValidateSqlServerAuthenticationLoginId()
		{
			this.ValidateIsEmpty(SqlServerAuthenticationLoginIdProperty, this.SqlServerAuthenticationLoginId);
		}

		private void ValidateSqlServerAuthenticationPassword()
		{
			this.ValidateIsEmpty(SqlServerAuthenticationPasswordProperty, this.SqlServerAuthenticationPassword);
		}

		/// <summary>
		/// Clears before setting, so a field that became non-empty loses its old error.
		/// propertyName must be one of the names GetReadableFieldName knows, or that call throws.
		/// </summary>
		private void ValidateIsEmpty(string propertyName, string propertyValue)
		{
			this.ClearError(propertyName);

			if (string.IsNullOrEmpty(propertyValue))
			{
				this.SetError(propertyName, string.Format(RequiredFieldFormatString, this.GetReadableFieldName(propertyName)));
			}
		}

		/// <summary>
		/// Any other name throws InvalidOperationException, so adding a validated field needs a
		/// case here too.
		/// </summary>
		private string GetReadableFieldName(string propertyName)
		{
			switch (propertyName)
			{
				case WindowsAuthenticationDomainProperty:
					return "Domain";
				case WindowsAuthenticationLoginIdProperty:
				case SqlServerAuthenticationLoginIdProperty:
					return "Username";
				case WindowsAuthenticationPasswordProperty:
				case SqlServerAuthenticationPasswordProperty:
					return "Password";
				case SqlServerProperty:
					return "SQL Server";
				default:
					throw new InvalidOperationException();
			}
		}

		#endregion

		#region Private methods
		
		/// <summary>
		/// SingleOrDefault yields null when no package is applicable and unblocked, and throws when
		/// more than one is, which fails construction. When none is available, the blocking issues
		/// of all packages are gathered with duplicates removed.
		/// </summary>
		private void InitializeSqlAdditionalSoftware()
		{
			this.sqlServerAdditionalSoftware = this.additionalSqlServerSoftwareInfos.
				Where(a => a.CheckApplicable() && !a.CheckBlocked()).
				SingleOrDefault();

			this.SqlServerAdditionalSoftwareIsAvailable = this.sqlServerAdditionalSoftware != null;
			
			if (!this.SqlServerAdditionalSoftwareIsAvailable)
			{
				this.SqlServerInstallationBlockingIssues =
					this.additionalSqlServerSoftwareInfos.
					SelectMany(a => a.GetInstallationBlockingIssues()).
					Distinct().
					ToArray();
			}
		}

		/// <summary>
		/// The first local instance that meets the minimum version is preselected. Otherwise, if an
		/// installer package is available, no server is selected and installing is switched on.
		/// Otherwise SqlServer keeps the value from the cloned configuration. The new instance name
		/// is computed in every case.
		/// </summary>
		private void InitializeSqlServerInstances()
		{
			this.LocalSqlServers = SqlServerInstanceLister.GetLocalInstances(this.minimumSqlServerVersion);

			this.InstallNewSqlInstance = false;
			if (this.LocalSqlServers.Count > 0)
			{
				this.SqlServer = this.LocalSqlServers[0];
			}
			else if (this.SqlServerAdditionalSoftwareIsAvailable)
			{
				this.SqlServer = null;
				this.InstallNewSqlInstance = true;
			}

			this.newSqlServerInstanceName = this.GetNewSqlServerInstanceName();
		}

		/// <summary>
		/// Checks against the full list from GetLocalInstances(false). If SQLEXPRESS is absent it
		/// is returned. If SQLEXPRESS and SQLEXPRESS2 both exist, index climbs from 2 to 3 and
		/// SQLEXPRESS3 is returned.
		/// </summary>
		private string GetNewSqlServerInstanceName()
		{
			var allInstanceNames = SqlServerInstanceLister.GetLocalInstances(false);
			
			const string initialSqlInstanceName = "SQLEXPRESS";
			if (!allInstanceNames.Contains(initialSqlInstanceName))
			{
				return initialSqlInstanceName;
			}

			var index = 2;
			while (allInstanceNames.Contains(initialSqlInstanceName + index)) index++;

			return initialSqlInstanceName + index;
		}

		/// <summary>
		/// When installing, the working copy is pointed at the new instance name, formatted by
		/// SqlServerInstanceLister, with Windows authentication, replacing whatever server was
		/// entered.
		/// </summary>
		private void UpdateTeamPulseConfiguration()
		{
			if (this.InstallNewSqlInstance)
			{
				this.configurationInfo.SqlConnectionInfo.SqlServer = SqlServerInstanceLister.FormatInstanceName(this.newSqlServerInstanceName);
				this.configurationInfo.SqlConnectionInfo.AuthenticationMode = SqlServerAuthenticationMode.Win;
			}
		}

		/// <summary>
		/// When installing, the package installer's SqlServerInstallationField gets the instance
		/// name and uses a custom account only for Windows application authentication, with domain
		/// and user copied across, and the package is selected. Otherwise an available package is
		/// deselected. Installing requires sqlServerAdditionalSoftware to be non-null.
		/// </summary>
		private void UpdateNewSqlServerInstallationConfiguration()
		{
			if (this.InstallNewSqlInstance)
			{
				var sqlServerInstallationField = 
					(SqlServerInstallationField)FieldRepository.Instance.GetFields(this.sqlServerAdditionalSoftware.Package.Installer).
						SingleOrDefault(f => f is SqlServerInstallationField);

				sqlServerInstallationField.UseCustomAccount = this.ApplicationAuthenticationMode == TeamPulseApplicationAuthenticationMode.WindowsAuthentication;
				sqlServerInstallationField.InstanceName = this.newSqlServerInstanceName;
				if (sqlServerInstallationField.UseCustomAccount)
				{
					sqlServerInstallationField.Domain = this.WindowsAuthenticationDomain;
					sqlServerInstallationField.Username = this.WindowsAuthenticationLoginId;
				}

				this.sqlServerAdditionalSoftware.Selected = true;
			}
			else if (this.SqlServerAdditionalSoftwareIsAvailable)
			{
				this.sqlServerAdditionalSoftware.Selected = false;
			}
		}

		#endregion

		#region Public properties

		#region TeamPulse configuration

		/// <summary>
		/// Not validated on change; the mode is read when ValidateConfiguration runs.
		/// </summary>
		public TeamPulseApplicationAuthenticationMode ApplicationAuthenticationMode
		{
			get { return this.configurationInfo.ApplicationAuthenticationMode; }
			set
			{
				if (this.configurationInfo.ApplicationAuthenticationMode == value) return;
				this.configurationInfo.ApplicationAuthenticationMode = value;

				this.RaisePropertyChanged(ApplicationAuthenticationModeProperty);
			}
		}

		/// <summary>
		/// The credential and server setters share one pattern: ignore unchanged values, write into
		/// configurationInfo, rerun that field's required check, then notify.
		/// </summary>
		public string WindowsAuthenticationDomain
		{
			get { return this.configurationInfo.WindowsAuthenticationDomain; }
			set
			{
				if (this.configurationInfo.WindowsAuthenticationDomain == value) return;
				this.configurationInfo.WindowsAuthenticationDomain = value;
				this.ValidateWindowsAuthenticationDomain();

				this.RaisePropertyChanged(WindowsAuthenticationDomainProperty);
			}
		}

		public string WindowsAuthenticationLoginId
		{
			get { return this.configurationInfo.WindowsAuthenticationLoginId; }
			set
			{
				if (this.configurationInfo.WindowsAuthenticationLoginId == value) return;
				this.configurationInfo.WindowsAuthenticationLoginId = value;
				this.ValidateWindowsAuthenticationLoginId();

				this.RaisePropertyChanged(WindowsAuthenticationLoginIdProperty);
			}
		}

		public string WindowsAuthenticationPassword
		{
			get { return this.configurationInfo.WindowsAuthenticationPassword; }
			set
			{
				if (this.configurationInfo.WindowsAuthenticationPassword == value) return;
				this.configurationInfo.WindowsAuthenticationPassword = value;
				this.ValidateWindowsAuthenticationPassword();

				this.RaisePropertyChanged(WindowsAuthenticationPasswordProperty);
			}
		}

		private bool sqlServerAdditionalSoftwareIsAvailable;
		public bool SqlServerAdditionalSoftwareIsAvailable
		{
			get { return this.sqlServerAdditionalSoftwareIsAvailable; }
			set
			{
				if (this.sqlServerAdditionalSoftwareIsAvailable == value) return;
				this.sqlServerAdditionalSoftwareIsAvailable = value;

				this.RaisePropertyChanged(SqlServerAdditionalSoftwareIsAvailableProperty);
			}
		}

		private IEnumerable<string> sqlServerInstallationBlockingIssues;
		public IEnumerable<string> SqlServerInstallationBlockingIssues
		{
			get { return this.sqlServerInstallationBlockingIssues; }
			set
			{
				if (this.sqlServerInstallationBlockingIssues == value) return;
				this.sqlServerInstallationBlockingIssues = value;

				this.RaisePropertyChanged(SqlServerInstallationBlockingIssuesProperty);
			}
		}

		private bool installNewSqlInstance;
		public bool InstallNewSqlInstance
		{
			get { return this.installNewSqlInstance; }
			set
			{
				if (this.installNewSqlInstance == value) return;
				this.installNewSqlInstance = value;

				this.RaisePropertyChanged(InstallNewSqlInstanceProperty);
			}
		}

		#endregion

		#region SQL server configuration

		/// <summary>
		/// Switching modes does not revalidate the login and password; ValidateSqlConnectionForm
		/// does that.
		/// </summary>
		public SqlServerAuthenticationMode DatabaseAuthenticationMode
		{
			get { return this.configurationInfo.SqlConnectionInfo.AuthenticationMode; }
			set
			{
				if (this.configurationInfo.SqlConnectionInfo.AuthenticationMode == value) return;
				this.configurationInfo.SqlConnectionInfo.AuthenticationMode = value;

				this.RaisePropertyChanged(DatabaseAuthenticationModeProperty);
			}
		}

		public string SqlServer
		{
			get { return this.configurationInfo.SqlConnectionInfo.SqlServer; }
			set
			{
				if (this.configurationInfo.SqlConnectionInfo.SqlServer == value) return;
				this.configurationInfo.SqlConnectionInfo.SqlServer = value;
				this.ValidateSqlServer();

				this.RaisePropertyChanged(SqlServerProperty);
			}
		}

		public string SqlServerAuthenticationLoginId
		{
			get { return this.configurationInfo.SqlConnectionInfo.SqlServerAuthenticationLoginId; }
			set
			{
				if (this.configurationInfo.SqlConnectionInfo.SqlServerAuthenticationLoginId == value) return;
				this.configurationInfo.SqlConnectionInfo.SqlServerAuthenticationLoginId = value;
				this.ValidateSqlServerAuthenticationLoginId();

				this.RaisePropertyChanged(SqlServerAuthenticationLoginIdProperty);
			}
		}

		public string SqlServerAuthenticationPassword
		{
			get { return this.configurationInfo.SqlConnectionInfo.SqlServerAuthenticationPassword; }
			set
			{
				if (this.configurationInfo.SqlConnectionInfo.SqlServerAuthenticationPassword == value) return;
				this.configurationInfo.SqlConnectionInfo.SqlServerAuthenticationPassword = value;
				this.ValidateSqlServerAuthenticationPassword();

				this.RaisePropertyChanged(SqlServerAuthenticationPasswordProperty);
			}
		}

		/// <summary>
		/// Local instances meeting the minimum version, filled once at construction.
		/// </summary>
		public IList<string> LocalSqlServers { get; private set; }

		#endregion

		#region Connectivity properties

		private bool connectionOk;
		/// <summary>
		/// Unlike the other setters there is no equality check, so every assignment notifies and
		/// recomputes message visibility.
		/// </summary>
		public bool ConnectionOk
		{
			get
			{
				return this.connectionOk;
			}
			set
			{
				this.connectionOk = value;

				this.RaisePropertyChanged(ConnectionOkProperty);
				this.UpdateValidationMessagesVisibility();
			}
		}

		/// <summary>
		/// Set to true before the background validation starts and back to false through the
		/// dispatcher when it ends; each change recomputes message visibility.
		/// </summary>
		private bool testConnectionBusy;
		public bool TestConnectionBusy
		{
			get { return this.testConnectionBusy; }
			set
			{
				if (this.testConnectionBusy == value) return;

				this.testConnectionBusy = value;

				this.RaisePropertyChanged(TestConnectionBusyProperty);
				this.UpdateValidationMessagesVisibility();
			}
		}
		
		public ICommand ValidateConnectionCommand
		{
			get { return this.validateConnectionCommand; }
		}

		/// <summary>
		/// Like SqlConnectionError below, a changed value recomputes message visibility.
		/// </summary>
		private string windowsCredentialsError;
		public string WindowsCredentialsError
		{
			get { return this.windowsCredentialsError; }
			set
			{
				if (this.windowsCredentialsError == value) return;
				
				this.windowsCredentialsError = value;
				this.RaisePropertyChanged(WindowsCredentialsErrorProperty);
				this.UpdateValidationMessagesVisibility();
			}
		}

		private string sqlConnectionError;
		public string SqlConnectionError
		{
			get
			{
				return this.sqlConnectionError;
			}
			set
			{
				if (this.sqlConnectionError == value) return;
				
				this.sqlConnectionError = value;
				this.RaisePropertyChanged(SqlConnectionErrorProperty);
				this.UpdateValidationMessagesVisibility();
			}
		}

		private bool windowsCredentialsValidationMessageVisible;
		public bool WindowsCredentialsValidationMessageVisible
		{
			get { return this.windowsCredentialsValidationMessageVisible; }
			set
			{
				if (this.windowsCredentialsValidationMessageVisible == value) return;
				this.windowsCredentialsValidationMessageVisible = value;

				this.RaisePropertyChanged(WindowsCredentialsValidationMessageVisibleProperty);
			}
		}

		private bool sqlSettingsValidationMessageVisible;
		public bool SqlSettingsValidationMessageVisible
		{
			get { return this.sqlSettingsValidationMessageVisible; }
			set
			{
				if (this.sqlSettingsValidationMessageVisible == value) return;
				this.sqlSettingsValidationMessageVisible = value;

				this.RaisePropertyChanged(SqlSettingsValidationMessageVisibleProperty);
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Working copy, assigned once in the constructor from Field.Configuration.Clone(); every
		/// bound configuration property reads and writes through it.
		/// </summary>
		protected readonly TeamPulseConfigurationInfo configurationInfo;

		#endregion

		#endregion
	}
}
