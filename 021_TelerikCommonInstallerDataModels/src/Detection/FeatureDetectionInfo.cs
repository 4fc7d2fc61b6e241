/*
 * Detection condition for one feature of a product, identified by product code GUID and feature
 * id, both fixed at construction. It has no parameterless constructor, so XmlSerializer cannot
 * create it and it is built in code.
 */
using System;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class FeatureDetectionInfo : DetectionInfoBase
    {
        public FeatureDetectionInfo(Guid productCode, string featureId)
        {
            ProductCode = productCode;
            FeatureId = featureId;
        }

        public Guid ProductCode { get; private set; }

        public string FeatureId { get; private set; }
    }
}
