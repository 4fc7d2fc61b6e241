using Telerik.CommonInstaller.Application.DataModel.Features;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public interface IFeatureSetField : IField
    {
        FeatureSet FeatureSet { get; }

        bool ShouldInstall { get; }

        bool ShouldModify { get; }

        bool ShouldRemove { get; }
    }
}
