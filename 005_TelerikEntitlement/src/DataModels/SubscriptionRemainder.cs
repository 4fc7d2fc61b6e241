/*
 * Holds one deserialized remainder entry: a text and an expiration date.
 */
using System;

namespace Telerik.Entitlement.DataModels
{
    public class SubscriptionRemainder
    {
        public string Text { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
