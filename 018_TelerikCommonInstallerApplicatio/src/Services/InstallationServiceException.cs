/*
 * Exception type with the three usual constructors: none, a message, or a message plus the inner
 * exception it wraps.
 */
using System;

namespace Telerik.CommonInstaller.Application.Services
{
	public class InstallationServiceException : Exception
	{
		public InstallationServiceException()
		{
		}

		public InstallationServiceException(string message)
			: base(message)
		{
		}

		public InstallationServiceException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
