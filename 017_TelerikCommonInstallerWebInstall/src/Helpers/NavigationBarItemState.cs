/*
 * Progress states for a navigation bar item, with Passed at 0.
 */
namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    public enum NavigationBarItemState
    {
        Passed = 0,
        Current,
        NotPassed
    }
}
