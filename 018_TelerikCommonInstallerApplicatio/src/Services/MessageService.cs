/*
 * Single shared instance that turns ShowDialog calls into MessageRequested events carrying the
 * title and message, leaving the actual display to whatever subscribed.
 */
using System;

namespace Telerik.CommonInstaller.Application.Services
{
	public class MessageService
	{
        private static readonly MessageService MessageServiceInstance = new MessageService();

		private EventHandler<MessageRequestedEventArgs> messageRequested;

		private MessageService()
		{
		}

		public event EventHandler<MessageRequestedEventArgs> MessageRequested
		{
			add
			{
				this.messageRequested += value;
			}

			remove
			{
				this.messageRequested -= value;
			}
		}

		public static MessageService Instance
		{
			get
			{
				return MessageServiceInstance;
			}
		}

		public virtual void ShowDialog(string title, string message)
		{
			this.RaiseBrowserFailedToStart(title, message);
		}

		private void RaiseBrowserFailedToStart(string title, string message)
		{
			// With no subscriber the request is dropped; ShowDialog then does nothing and reports
			// nothing.
			if (this.messageRequested != null)
			{
				this.messageRequested(this, new MessageRequestedEventArgs(title, message));
			}
		}
	}
}
