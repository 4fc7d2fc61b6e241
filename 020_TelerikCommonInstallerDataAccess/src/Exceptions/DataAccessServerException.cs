/*
 * Exception wrapper that carries only a message and an inner exception, with no URL.
 */
using System;

namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    public class DataAccessServerException : Exception
    {
        public DataAccessServerException(string message, Exception e) : base(message, e)
        {
        }
    }
}
