/*
 * Marker type with no members, returned by FeatureInfo.Condition for the text "ChildSelected".
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation.Features
{
    public class ChildSelectedFeatureConditionRef : IFeatureConditionInfoRef
    {
    }
}
