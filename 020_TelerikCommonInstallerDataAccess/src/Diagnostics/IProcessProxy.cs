/*
 * Declares the contract for starting a program as the desktop shell's user.
 */
namespace Telerik.Diagnostics
{
    public interface IProcessProxy
    {
        void RunAsShellUser(string exePath, string arguments);
    }
}
