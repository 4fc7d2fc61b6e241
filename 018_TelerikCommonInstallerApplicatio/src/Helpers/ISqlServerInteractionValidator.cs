/*
 * Checks a SQL Server target described by SqlServerConnectionInfo, and every call takes that same
 * connection data: connection outcome, permission to create a database, database existence, and
 * server version.
 */
using System;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Helpers;

public interface ISqlServerInteractionValidator
{
    SQLConnectionTestOutcome TestConnection(SqlServerConnectionInfo data);
    bool CheckCanCreateDatabase(SqlServerConnectionInfo data);
    bool CheckDatabaseExists(SqlServerConnectionInfo data, string databaseName);
    bool CheckServerVersion(SqlServerConnectionInfo data, Version minimumVersion);
    Version GetServerVersion(SqlServerConnectionInfo data);
}
