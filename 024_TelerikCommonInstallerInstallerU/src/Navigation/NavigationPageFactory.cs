/*
 * Creates a page of the requested type through its parameterless constructor and sets the given
 * view model as its DataContext before returning it.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public class NavigationPageFactory : INavigationPageFactory
    {
        public TPage Create<TPage>(NavigationPageViewModel dataContext)
            where TPage : INavigationPage, new()
        {
            var page = new TPage();
            page.DataContext = dataContext;

            return page;
        }
    }
}
