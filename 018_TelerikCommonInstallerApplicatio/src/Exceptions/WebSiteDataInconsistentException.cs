/*
 * Exception for inconsistent web site data; it derives directly from Exception, so handlers that
 * catch only the installer base exception miss it.
 */
using System;

namespace Telerik.CommonInstaller.Application.Exceptions
{
	internal class WebSiteDataInconsistentException : Exception
	{
		public WebSiteDataInconsistentException()
		{
		}

		public WebSiteDataInconsistentException(string message) : base(message)
		{
		}

		public WebSiteDataInconsistentException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
