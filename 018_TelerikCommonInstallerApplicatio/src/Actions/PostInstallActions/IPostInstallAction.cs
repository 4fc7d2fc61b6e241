/*
 * Contract for a post-install step that exposes a title and an Execute method that performs it.
 */
namespace Telerik.CommonInstaller.Application.Actions.PostInstallActions
{
    public interface IPostInstallAction
    {
        string Title { get; }                                                   
        void Execute();       
    }
}
