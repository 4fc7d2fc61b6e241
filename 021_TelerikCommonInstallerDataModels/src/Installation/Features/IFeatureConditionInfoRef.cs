/*
 * Empty marker interface for the condition kinds that FeatureInfo.Condition can return.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation.Features
{
    public interface IFeatureConditionInfoRef
    {
    }
}
