/*
 * Expiration states as bit flags, so composites are unions: Expired is High plus Renewal, and one
 * value can hold several states.
 */
using System;

namespace Telerik.CommonInstaller.Application.DataModel
{
    [Flags]
    public enum ExpirationStatus
    {
        Active = 1, // 0001
        Expiring = 2, // 0010
        High = 4, // 0100
        Renewal = 8, // 1000
        SuggestedForRenewal = Expiring | High | Renewal, // 1110
        HighPriorityRenewal = Expiring | High, // 0110
        Expired = High | Renewal, // 1100
        All = SuggestedForRenewal | Expired | Active // 1111
    }
}
