/*
 * Marker type with no members, returned by FeatureInfo.Condition for the text "ParentSelected".
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation.Features
{
    public class ParentSelectedFeatureConditionRef : IFeatureConditionInfoRef
    {
    }
}
