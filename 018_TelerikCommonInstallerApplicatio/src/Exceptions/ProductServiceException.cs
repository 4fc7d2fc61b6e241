/*
 * Signals a product service failure as an installer base exception, passing the message and
 * optional inner exception straight through to it.
 */
using System;

using Telerik.CommonInstaller.Application.Exceptions;

namespace Telerik.CommonInstaller.Application.Exceptions
{
	public class ProductServiceException : CommonInstallerException
	{
		public ProductServiceException(string message) : base(message)
		{
		}

		public ProductServiceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
