/*
 * Defines an exception for an action that fails to initialize, carrying a message and an optional
 * inner cause.
 */
using System;

namespace Telerik.CommonInstaller.Application.Exceptions
{
	using System;

	internal class ActionInitializeException : Exception
	{
		public ActionInitializeException(string message) : base(message)
		{
		}

		public ActionInitializeException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
