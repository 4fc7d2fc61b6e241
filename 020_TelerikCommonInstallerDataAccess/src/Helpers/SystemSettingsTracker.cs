/*
 * Reports each display's settings as a separate "DisplaySettings" metric through a
 * RuntimeServiceClient, which defaults to the shared Instance. The display data comes from
 * DisplaysInfoReader, and each value is turned into a string before it goes to PayloadFactory.
 */
using Telerik.SystemSettings.Display;

namespace Telerik.CommonInstaller.DataAccess.Helpers
{
    public class SystemSettingsTracker : ISystemSettingsTracker
    {
        private const string DisplaySettingsMetricsName = "DisplaySettings";

        private readonly RuntimeServiceClient metricsService;

        public SystemSettingsTracker()
            : this(RuntimeServiceClient.Instance)
        {
        }

        public SystemSettingsTracker(RuntimeServiceClient metricsService)
        {
            this.metricsService = metricsService;
        }

        public void TrackDisplays()
        {
            // When there are no displays, no metrics are sent.
            var displays = DisplaysInfoReader.GetDisplays();
            foreach (var display in displays)
            {
                TrackDisplay(display);
            }
        }

        private void TrackDisplay(DisplayInfo display)
        {
            // The arguments are passed in this order: primary flag, DPI, bit depth, horizontal and
            // vertical resolution, then desktop horizontal and vertical resolution.
            var payload = PayloadFactory.GetDisplaySettingsPayload(display.IsPrimary.ToString(), display.Dpi.ToString(),
                                                                   display.BitDepth.ToString(), display.HorzRes.ToString(), display.VertRes.ToString(),
                                                                   display.DesktopHorzRes.ToString(), display.DesktopVertRes.ToString());
            metricsService.ReportMetricsAsync(DisplaySettingsMetricsName, payload);
        }
    }
}
