/*
 * Defines an exception whose single constructor hands both message and inner error to Exception.
 */
using System;

namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    public class DataAccessFaultException : Exception
    {
        public DataAccessFaultException(string message, Exception e) : base(message, e)
        {
            
        }
    }
}
