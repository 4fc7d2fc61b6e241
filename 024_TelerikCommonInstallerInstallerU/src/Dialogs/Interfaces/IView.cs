/*
 * The minimal view contract: anything that can be asked to close.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IView
    {
        void Close();
    }
}
