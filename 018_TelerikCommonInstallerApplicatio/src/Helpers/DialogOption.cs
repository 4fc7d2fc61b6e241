/*
 * Choices a dialog can offer or return, from OK and Cancel through Update and About.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    public enum DialogOption
    {
        OK,
        Cancel,
        Close,
        Retry,
        Yes,
        No,
        Abort,
        Ignore,
        None,
        Minimize,
        Proceed,
        Update,
        About
    }
}
