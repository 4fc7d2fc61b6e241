/*
 * Contract for reporting the machine's display settings as metrics.
 */
namespace Telerik.CommonInstaller.DataAccess.Helpers
{
    public interface ISystemSettingsTracker
    {
        void TrackDisplays();
    }
}
