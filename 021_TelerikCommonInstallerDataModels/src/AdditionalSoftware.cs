/*
 * Describes optional extra software tied to an installer. XML attributes carry its id, package id
 * and condition id as plain strings, while subclasses supply the selection state and the resolved
 * package and condition objects.
 */
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.DataModels
{
    public abstract class AdditionalSoftware : IAdditionalSoftwareInfo
    {
        [XmlAttribute]
        public string Id
        {
            get;
            set;
        }

        public abstract bool Selected
        {
            get;
            set;
        }

        /// <summary>
        /// The string id is written as the "Package" attribute; the resolved object is exposed
        /// separately through Package.
        /// </summary>
        [XmlAttribute("Package")]
        public string PackageId
        {
            get;
            set;
        }

        public abstract InstallPackage Package
        {
            get;
            set;
        }

        [XmlAttribute("Condition")]
        public string ConditionId
        {
            get;
            set;
        }

        public abstract DetectionInfoBase Condition
        {
            get;
            set;
        }
    }
}
