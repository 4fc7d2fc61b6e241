/*
 * Makes a feature follow its parent's current selection; a top-level feature with no parent
 * evaluates to false.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Features.FeatureConditions
{
    public class ParentSelectedCondition : IFeatureCondition
    {
        public bool ReevaluateSelection(Feature feature)
        {
            if (feature.Parent == null)
            {
                return false;
            }

            return feature.Parent.IsSelected;
        }
    }
}
