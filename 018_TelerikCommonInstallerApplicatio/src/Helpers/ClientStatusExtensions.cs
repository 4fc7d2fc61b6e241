/*
 * Converts a ClientStatus back to the AccountStatus of the same name, mirroring
 * AcccountStatusExtensions; the class is internal, so only this assembly can call it.
 */
using System;
using Telerik.CommonInstaller.Application.Services;
using Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal static class ClientStatusExtensions
    {
        public static AccountStatus ToAccountStatus(this ClientStatus clientStatus)
        {
            switch (clientStatus)
            {
                case ClientStatus.Activated:
                    return AccountStatus.Activated;
                case ClientStatus.Deactivated:
                    return AccountStatus.Deactivated;
                case ClientStatus.Pending:
                    return AccountStatus.Pending;
                case ClientStatus.NotExisting:
                    return AccountStatus.NotExisting;
                default:
                    // A ClientStatus value without a case above throws here rather than being
                    // mapped by its number.
                    throw new NotSupportedException();
            }
        }
    }
}
