using Telerik.CommonInstaller.DataAccess.Logging;
using Telerik.SystemSettings;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public class DummySystemSettingsTracker : ISystemSettingsTracker
{
    public void TrackDisplays()
    {
    }
}
