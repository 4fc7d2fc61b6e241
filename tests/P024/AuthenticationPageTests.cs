/*
 * Drives the next and back commands of AuthenticationPageViewModel and uses the Navigated event to
 * tell whether the page was left.
 */
using System.Windows.Threading;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P024
{
    // The web installer's sign-in step: next signs in only with a valid form, back returns to the options.
    public class AuthenticationPageTests
    {
        [Fact]
        public void NextWithoutAnEmailStaysOnThePageWithTheErrorAndBackGoesToTheOptions()
        {
            // The view model gets the dispatcher of the test thread, which CurrentDispatcher
            // creates on first use.
            var page = new AuthenticationPageViewModel(Dispatcher.CurrentDispatcher);
            NavigationEventArgsBase navigation = null;
            page.Navigated += (s, e) => navigation = e;

            page.NavigateNextCommand.Execute(null);

            Assert.Null(navigation);
            Assert.True(page.LoginForm.ContainsErrors);
            Assert.Contains("required", page.LoginForm.Error);

            page.NavigateBackCommand.Execute(null);

            // The captured argument is typed as the base class; going back raises a
            // NavigationEventArgs that carries the Option action.
            Assert.Equal(NavigationAction.Option, ((NavigationEventArgs)navigation).Action);
        }
    }
}
