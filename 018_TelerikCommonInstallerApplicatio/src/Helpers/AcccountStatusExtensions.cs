/*
 * Converts an AccountStatus to the ClientStatus of the same name; ClientStatusExtensions does the
 * reverse, so the four named values round-trip unchanged.
 */
using System;
using Telerik.CommonInstaller.Application.Services;
using Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class AcccountStatusExtensions
    {
        public static ClientStatus ToClientStatus(this AccountStatus accountStatus)
        {
            switch (accountStatus)
            {
                case AccountStatus.Activated:
                    return ClientStatus.Activated;
                case AccountStatus.Deactivated:
                    return ClientStatus.Deactivated;
                case AccountStatus.Pending:
                    return ClientStatus.Pending;
                case AccountStatus.NotExisting:
                    return ClientStatus.NotExisting;
                default:
                    // Any other value, such as a cast (AccountStatus)7 or a newly added member,
                    // lands here and throws.
                    throw new NotSupportedException();
            }
        }
    }
}
