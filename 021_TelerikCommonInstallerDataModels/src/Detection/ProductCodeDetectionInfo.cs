/*
 * Detection condition naming a product by its product code GUID. MsiInstallerInfo builds one of
 * these as its default detection.
 */
using System;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class ProductCodeDetectionInfo : DetectionInfoBase
    {
        public Guid ProductCode { get; set; }
    }
}
