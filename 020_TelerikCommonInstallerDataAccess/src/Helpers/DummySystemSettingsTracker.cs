/*
 * No-op ISystemSettingsTracker: TrackDisplays returns at once, recording nothing.
 */
namespace Telerik.CommonInstaller.DataAccess.Helpers;

public class DummySystemSettingsTracker : ISystemSettingsTracker
{
    public void TrackDisplays()
    {
    }
}
