/*
 * Builds the command line for an unattended SQL Server install: a fixed set of switches, the
 * required instance name and, when a custom account is chosen, a sysadmin account built from the
 * domain and user name. Missing required values raise ArgumentException from GetArguments instead
 * of producing a partial command line.
 */
using System;
using Telerik.CommonInstaller.DataModels.Installation;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class SqlServerInstallationField : Field
    {
        private const string CommonCommandLine =
            @"/q /ACTION=Install /FEATURES=SQL /SQLSVCACCOUNT=""NT AUTHORITY\Network Service"" /SQLSVCStartupType=Automatic" +
                " /AddCurrentUserAsSqlAdmin /ENABLERANU=1 /hideconsole /IACCEPTSQLSERVERLICENSETERMS";

        public SqlServerInstallationField(SqlServerInstallationInputFieldInfo fieldInfo) : base(fieldInfo)
        {
            UseCustomAccount = false;
        }

        public bool UseCustomAccount { get; set; }

        public string InstanceName { get; set; }

        public string Domain { get; set; }

        public string Username { get; set; }

        public override string GetArguments()
        {
            if (string.IsNullOrEmpty(InstanceName))
            {
                throw new ArgumentException("SQL server installation InstanceName is null or empty.");
            }

            // Example: instance name DEV gives the common switches followed by /INSTANCENAME=DEV.
            var commandLine = string.Join(" ",
                new[] {
                    CommonCommandLine,
                    string.Format("/INSTANCENAME={0}", InstanceName),
                });

            // Domain and Username are checked only when UseCustomAccount is true, which it is not
            // by default.
            if (UseCustomAccount)
            {
                if (string.IsNullOrEmpty(Domain) || string.IsNullOrEmpty(Username))
                {
                    throw new ArgumentException("Domain name and/or user name provided to SQL server installation is null or empty.");
                }

                // Example: domain CORP and user admin append /SQLSYSADMINACCOUNTS="CORP\admin".
                commandLine = string.Join(" ",
                    new[] {
                        commandLine,
                        string.Format(@"/SQLSYSADMINACCOUNTS=""{0}\{1}""", Domain, Username),
                    });
            }

            return commandLine;
        }
    }
}
