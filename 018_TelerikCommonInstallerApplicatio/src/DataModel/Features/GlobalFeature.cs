/*
 * Holds a global feature's display names, identifier, ordering value and required-condition
 * reference, copied once from GlobalFeatureInfo and read-only afterwards; the condition reference
 * is stored as given and is not evaluated here.
 */
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Installation.Features;

namespace Telerik.CommonInstaller.Application.DataModel.Features
{
    public class GlobalFeature
    {
        public GlobalFeature(GlobalFeatureInfo globalFeature)
        {
            this.DisplayName = globalFeature.DisplayName;
            this.AggregatedDisplayName = globalFeature.AggregatedDisplayName;
            this.Id = globalFeature.Id;
            this.Order = globalFeature.Order;
            this.RequiredCondition = globalFeature.RequiredConditionRef;
        }

        public string DisplayName { get; private set; }
        public string AggregatedDisplayName { get; private set; }
        public string Id { get; private set; }
        public int Order { get; private set; }
        public DetectionRef RequiredCondition { get; private set; }
    }
}
