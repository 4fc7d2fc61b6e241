/*
 * Maps a condition reference from feature data to the object that recomputes selection.
 * Child-selected and parent-selected references each get a new instance, and any other reference,
 * including null, throws InvalidOperationException.
 */
using System;
using Telerik.CommonInstaller.DataModels.Installation.Features;

namespace Telerik.CommonInstaller.Application.DataModel.Features.FeatureConditions
{
    public static class FeatureConditionsRepository
    {
        public static IFeatureCondition ConvertToFeatureCondition(this IFeatureConditionInfoRef conditionRef)
        {
            if (conditionRef is ChildSelectedFeatureConditionRef)
            {
                return new ChildSelectedCondition();
            }

            if (conditionRef is ParentSelectedFeatureConditionRef)
            {
                return new ParentSelectedCondition();
            }

            throw new InvalidOperationException("Unexpected condition reference");
        }
    }
}
