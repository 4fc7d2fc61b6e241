/*
 * Contract for recording an executed action by name, against either a product version or a
 * subscription.
 */
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public interface IActionTracker
    {
        void TrackActionExecutedAsync(string action, ProductVersion product);

        void TrackActionExecutedAsync(string action, Subscription subscription);
    }
}
