/*
 * Looks up navigation page view models by type, with an overload that also passes an argument.
 */
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public interface IPageViewModelRepository
    {
        T GetViewModel<T>() where T : NavigationPageViewModel;
        T GetViewModel<T>(object argument) where T : NavigationPageViewModel;        
    }
}
