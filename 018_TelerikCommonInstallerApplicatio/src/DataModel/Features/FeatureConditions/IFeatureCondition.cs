/*
 * Contract for a rule that reevaluates a feature's selection and returns a boolean.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Features.FeatureConditions
{
    public interface IFeatureCondition
    {
        bool ReevaluateSelection(Feature feature);
    }
}
