/*
 * Creates a page of any type that has a parameterless constructor, given a NavigationPageViewModel
 * as its data context.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public interface INavigationPageFactory
    {
        TPage Create<TPage>(NavigationPageViewModel dataContext) where TPage : INavigationPage, new();
    }
}
