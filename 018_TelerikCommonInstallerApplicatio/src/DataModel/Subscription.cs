/*
 * Immutable record of a subscription's display text, expiration date and expiration status, all
 * fixed by the constructor.
 */
using System;

namespace Telerik.CommonInstaller.Application.DataModel
{
    public class Subscription
    {
        public Subscription(string text, DateTime expirationDate, ExpirationStatus expirationStatus)
        {
            Text = text;
            ExpirationDate = expirationDate;
            ExpirationStatus = expirationStatus;
        }

        public string Text { get; private set; }

        public DateTime ExpirationDate { get; private set; }

        public ExpirationStatus ExpirationStatus { get; private set; }
    }
}
