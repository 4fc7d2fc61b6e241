/*
 * Contract for any type that hands out its detection condition through a read-only DetectionInfo
 * property.
 */
namespace Telerik.CommonInstaller.DataModels.Detection
{
    public interface IDetectableComponent
    {
        DetectionInfoBase DetectionInfo { get; }
    }
}
