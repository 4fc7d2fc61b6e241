/*
 * Selects a feature when at least one of its direct children is selected; a feature with a null or
 * empty child list evaluates to false.
 */
using System.Linq;

namespace Telerik.CommonInstaller.Application.DataModel.Features.FeatureConditions
{
    public class ChildSelectedCondition : IFeatureCondition
    {
        public bool ReevaluateSelection(Feature feature)
        {
            if (feature.Features == null || feature.Features.Count() == 0)
            {
                return false;
            }

            return feature.Features.Any(f => f.IsSelected);
        }
    }
}
