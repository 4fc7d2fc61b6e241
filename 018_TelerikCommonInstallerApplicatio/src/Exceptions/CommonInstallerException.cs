/*
 * Base exception for installer failures; the parameterless and message-only constructors chain to
 * the full one, passing null for the values they lack.
 */
using System;

namespace Telerik.CommonInstaller.Application.Exceptions
{
	public class CommonInstallerException : Exception
	{
		public CommonInstallerException() : this(null, null)
		{
		}

		public CommonInstallerException(string message) : this(message, null)
		{
		}

		public CommonInstallerException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
