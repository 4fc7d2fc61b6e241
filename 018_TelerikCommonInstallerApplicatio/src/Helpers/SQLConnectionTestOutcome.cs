/*
 * Holds the result of an SQL connection test: a success flag plus exception message and stack
 * trace text.
 */
using System.Data.SqlClient;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class SQLConnectionTestOutcome
    {
        public bool Success { get; set; }
        public string ExceptionMessage { get; set; }
        public string ExceptionStackTrace { get; set; }
    }
}
