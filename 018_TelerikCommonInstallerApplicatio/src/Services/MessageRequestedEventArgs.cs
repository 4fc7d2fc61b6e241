/*
 * Carries a dialog request's title and message, set once by the constructor and read-only to other
 * code.
 */
using System;

namespace Telerik.CommonInstaller.Application.Services
{
	public class MessageRequestedEventArgs : EventArgs
	{
		public MessageRequestedEventArgs(string title, string message)
		{
			this.Title = title;
			this.Message = message;
		}

		public string Message { get; private set; }

		public string Title { get; private set; }
	}
}
