/*
 * Direction ticks move. Forward is 0, so the default value means forward.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    public enum ProgressDirection
    {
        Backward = 1,
        Forward = 0
    }
}
