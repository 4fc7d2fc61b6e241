/*
 * A field exposing three flags: whether to install, modify or remove.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public interface IFeatureSetField : IField
    {
        bool ShouldInstall { get; }

        bool ShouldModify { get; }

        bool ShouldRemove { get; }
    }
}
