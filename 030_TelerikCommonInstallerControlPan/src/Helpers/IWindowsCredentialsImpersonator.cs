/*
 * Contract for switching to another Windows account's credentials; the context returned through
 * ImpersonateValidUser's out parameter is later passed to UndoImpersonation.
 */
using System;
using System.Security.Principal;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public interface IWindowsCredentialsImpersonator
    {
        Boolean ImpersonateValidUser(String userName, String domain, String password,out WindowsImpersonationContext impersonationContext);

        void UndoImpersonation(WindowsImpersonationContext impersonationContext);
    }
}
