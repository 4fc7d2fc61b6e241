/*
 * Runs read-only probe queries against SQL Server. They check whether a database exists, whether
 * the connected login holds certain permissions or role memberships, whether a collation name is
 * known, and what version a database records. Each public static method opens its own connection
 * from the given connection string, runs one query and disposes the connection before returning,
 * so calls share no state beyond the constant query text. Queries that take caller input get a
 * named parameter placed into the SQL template once, at type initialization. Most checks rely on
 * "SELECT TOP 1 1" yielding one row or none, so a non-null scalar means true.
 */
using Telerik.SqlServerQueries;

namespace Telerik.SqlServerQueries
{
    using System.Data.SqlClient;

    public class SqlServerQueries
    {
        private const string DatabaseNameParameterName = "@databaseName";
        //Select on master.sys.databases may not be granted if user does not have access to master db.
        private const string DatabaseExistsCommand = @"
SELECT	TOP 1 1 
FROM	master.sys.databases 
WHERE	name = {0}";
        private static readonly string DatabaseExistsParameterizedCommand = string.Format(DatabaseExistsCommand, DatabaseNameParameterName);

        /// <summary>
        /// Returns a row only if CREATE DATABASE is among the caller's effective database-scope
        /// permissions.
        /// </summary>
        private const string PermissionsCommand = @"
SELECT	TOP 1 1
FROM	master.sys.fn_my_permissions (NULL, 'DATABASE') 
WHERE	permission_name = 'CREATE DATABASE'";

        /// <summary>
        /// The server-scope counterpart of the check above, looking for CREATE ANY DATABASE.
        /// </summary>
        private const string PermissionsAnyCommand = @"
SELECT	TOP 1 1
FROM	sys.fn_my_permissions (NULL, 'SERVER') 
WHERE	permission_name = 'CREATE ANY DATABASE'";

        private const string PermissionsAlterAnyCommand = @"
SELECT	TOP 1 1
FROM	sys.fn_my_permissions(NULL, 'SERVER')
WHERE	permission_name = 'ALTER ANY LOGIN'";

        private const string CollationParameterName = "@collation";
        /// <summary>
        /// Unlike the other checks, this query always returns exactly one row holding a count, so
        /// its caller compares the number instead of testing for null.
        /// </summary>
        private const string CollationCommand = @"select COUNT(*) from fn_helpcollations() where name = {0}";
        private static readonly string CollationParameterizedCommand = string.Format(CollationCommand, CollationParameterName);

        private const string CurrentUserParameterName = "@currentUser";

        /// <summary>
        /// Maps the login to its user in the current database by sid, follows role memberships, and
        /// keeps only db_owner; the answer therefore depends on which database the connection
        /// string selects.
        /// </summary>
        private const string DatabaseOwnerCommand = @"
SELECT	TOP 1 1
FROM	sys.server_principals ssp 
JOIN	sys.database_principals sdb 
ON		ssp.[sid] = sdb.[sid]
JOIN	sys.database_role_members drm
ON		sdb.[principal_id] = drm.[member_principal_id]
JOIN	sys.database_principals sdb2
ON		sdb2.[principal_id] = drm.[role_principal_id]
WHERE	ssp.[name] = {0}
AND		sdb2.[name] = 'db_owner'";
        private static readonly string DatabaseOwnerParameterizedCommand = string.Format(DatabaseOwnerCommand, CurrentUserParameterName);

        /// <summary>
        /// Matches only membership recorded in server_role_members between the named login and the
        /// sysadmin role.
        /// </summary>
        private const string DatabaseSysAdminCommand = @"
SELECT	TOP 1 1
FROM	sys.server_principals AS sp
JOIN	sys.server_role_members  AS srm
ON		sp.principal_id = srm.member_principal_id
JOIN	sys.server_principals AS sp2 
ON		sp2.principal_id = srm.role_principal_id
WHERE	sp.name = {0}
AND		sp2.name = 'sysadmin'";
        private static readonly string DatabaseSysAdminParameterizedCommand = string.Format(DatabaseSysAdminCommand, CurrentUserParameterName);

        /// <summary>
        /// {0} is filled with a bracket-escaped name when the method runs; the row with the highest
        /// VersionID supplies the value.
        /// </summary>
        private const string DatabaseVersionCommand = @"
SELECT TOP 1 [Version]
FROM [{0}].[dbo].[Version]
ORDER BY [VersionID] DESC";

        /// <summary>
        /// Exceptions from Open or ExecuteScalar reach the caller, and the using block still closes
        /// the connection on that path.
        /// </summary>
        public static bool CheckDatabaseExists(string databaseName, string connectionString)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                SqlConnection.Open();

                // Check if database exists.
                using (var cmd = new SqlCommand(DatabaseExistsParameterizedCommand, SqlConnection))
                {
                    cmd.Parameters.AddWithValue(DatabaseNameParameterName, databaseName);

                    // The first column of the first row in the result set returned by the query. If no rows were returned, returns a null reference.
                    if (cmd.ExecuteScalar() != null)
                    {
                        // The database was found.
                        return true;
                    }
                }

                // No matching row makes ExecuteScalar return null, which leads here.
                return false;
            }
        }

        public static bool CheckPermissions(string connectionString)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                SqlConnection.Open();

                // The query has fixed text, so no parameters are bound.
                using (var cmd = new SqlCommand(PermissionsCommand, SqlConnection))
                {
                    if (cmd.ExecuteScalar() != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static bool CheckCreateAnyDatabasePermissions(string connectionString)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                SqlConnection.Open();

                using (var cmd = new SqlCommand(PermissionsAnyCommand, SqlConnection))
                {
                    if (cmd.ExecuteScalar() != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static bool CheckAlterAnyLoginPermissions(string connectionString)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                SqlConnection.Open();

                using (var cmd = new SqlCommand(PermissionsAlterAnyCommand, SqlConnection))
                {
                    if (cmd.ExecuteScalar() != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static bool CheckDatabaseCollation(string connectionString, string collation)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                SqlConnection.Open();

                using (var cmd = new SqlCommand(CollationParameterizedCommand, SqlConnection))
                {
                    cmd.Parameters.AddWithValue(CollationParameterName, collation);
                    // COUNT(*) comes back as a boxed int, so the cast holds; a known collation
                    // gives 1 and returns true, an unknown name gives 0 and returns false.
                    if ((int)cmd.ExecuteScalar() > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Takes the user first and the connection string second, which is the reverse of
        /// CheckIsUserDatabaseSysAdmin.
        /// </summary>
        public static bool CheckIsUserDatabaseOwner(string user, string connectionString)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                SqlConnection.Open();

                using (var cmd = new SqlCommand(DatabaseOwnerParameterizedCommand, SqlConnection))
                {
                    cmd.Parameters.AddWithValue(CurrentUserParameterName, user);
                    if (cmd.ExecuteScalar() != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Takes the connection string first and the user second, which is the reverse of
        /// CheckIsUserDatabaseOwner.
        /// </summary>
        public static bool CheckIsUserDatabaseSysAdmin(string connectionString, string user)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                SqlConnection.Open();

                using (var cmd = new SqlCommand(DatabaseSysAdminParameterizedCommand, SqlConnection))
                {
                    cmd.Parameters.AddWithValue(CurrentUserParameterName, user);
                    if (cmd.ExecuteScalar() != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static string GetDatabaseVersion(string connectionString, string databaseName)
        {
            using (var SqlConnection = new SqlConnection())
            {
                SqlConnection.ConnectionString = connectionString;
                // The name is escaped by doubling each closing bracket, so "a]b" becomes [a]]b]
                // and stays one identifier; a null name is treated as empty.
                SqlConnection.Open();

                // Database names cannot be passed as parameters; the name is quoted as a bracketed identifier.
                using (var cmd = new SqlCommand(string.Format(DatabaseVersionCommand, (databaseName ?? string.Empty).Replace("]", "]]")), SqlConnection))
                {
                    // The first column of the top row is turned into text with ToString, whatever
                    // its SQL type.
                    return cmd.ExecuteScalar().ToString();
                }
            }
        }
    }
}
