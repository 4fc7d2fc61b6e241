using System;

namespace Telerik.CommonInstaller.Application.DataModel
{
    [Flags]
    public enum ExpirationStatus
    {
        NotExpired = 1, // 0001
        AboutToExpire = 2, // 0010
        RecentlyExpired = 4, // 0100
        LongExpired = 8, // 1000
        Renewal = AboutToExpire | RecentlyExpired | LongExpired, // 1110
        HighPriorityRenewal = AboutToExpire | RecentlyExpired, // 0110
        Expired = RecentlyExpired | LongExpired, // 1100
        All = Renewal | Expired | NotExpired // 1111
    }
}
