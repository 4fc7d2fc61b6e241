/*
 * Contract for showing the current process's window.
 */
namespace Telerik
{
    public interface ICurrentProcessWindow
    {
        void ShowWindow();
    }
}
