/*
 * Contract reporting whether an item should be installed, modified or removed.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
    public interface IInstallationArbiter
    {
        bool ShouldInstall { get; }

        bool ShouldModify { get; }

        bool ShouldRemove { get; }
    }
}
