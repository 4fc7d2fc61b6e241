/*
 * Abstract base for installer descriptions read from XML. Links to conditions, prerequisites,
 * input fields and additional software are stored as ref objects that carry ids. Matching
 * XmlIgnore properties hold the resolved objects, and nothing here sets them, so they stay null
 * until assigned. Subclasses supply DetectionInfo.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;

namespace Telerik.CommonInstaller.DataModels
{
    public abstract class InstallerInfo : IInstallerInfo, IDetectableComponent
    {
        [XmlAttribute]
        public string Id
        {
            get;
            set;
        }

        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }

        [XmlAttribute]
        public string ShortName
        {
            get;
            set;
        }

        [XmlAttribute]
        public bool Hidden
        {
            get;
            set;
        }

        /// <summary>
        /// A plain attribute value; unlike DownloadSourceInfo.FileSizeMB, setting it updates
        /// nothing else.
        /// </summary>
        [XmlAttribute]
        public double RequiredSpaceEstimate
        {
            get;
            set;
        }

        /// <summary>
        /// Not read from XML; it stays null unless assigned.
        /// </summary>
        [XmlIgnore]
        public InstallerTimeEstimate TimeEstimate
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized as a RequiredCondition element; the resolved object is held separately in
        /// RequiredCondition.
        /// </summary>
        [XmlElement("RequiredCondition")]
        public DetectionRef RequiredConditionRef
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized as a BlockingCondition element; the resolved object is held separately in
        /// BlockingCondition.
        /// </summary>
        [XmlElement("BlockingCondition")]
        public DetectionRef BlockingConditionRef
        {
            get;
            set;
        }

        /// <summary>
        /// Each prerequisite is a Package element inside Prerequisites; no default list is created,
        /// so the property is null unless it is set or read from XML.
        /// </summary>
        [XmlArray("Prerequisites")]
        [XmlArrayItem("Package")]
        public List<PrerequisiteRef> PrerequisiteRefs
        {
            get;
            set;
        }

        [XmlIgnore]
        public DetectionInfoBase BlockingCondition
        {
            get;
            set;
        }

        [XmlIgnore]
        public DetectionInfoBase RequiredCondition
        {
            get;
            set;
        }

        [XmlIgnore]
        public IList<IPrerequisiteInfo> Prerequisites
        {
            get;
            set;
        }

        [XmlIgnore]
        public IList<InputFieldInfo> InputFields
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry is an InputField element inside InputFields; the resolved objects are held
        /// separately in InputFields.
        /// </summary>
        [XmlArray("InputFields")]
        [XmlArrayItem("InputField")]
        public List<InputFieldInfoRef> InputFieldInfoRefs
        {
            get;
            set;
        }

        [XmlIgnore]
        public IList<IAdditionalSoftwareInfo> AdditionalSoftwareInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry is an Id element inside AdditionalSoftware whose own Id attribute holds the
        /// reference, as in &lt;Id Id="x"/&gt;.
        /// </summary>
        [XmlArray("AdditionalSoftware")]
        [XmlArrayItem("Id")]
        public List<AdditionalSoftwareRef> AdditionalSoftwareRefs
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only and not marked XmlIgnore here; ExeInstallerInfo overrides it with an XmlIgnore
        /// property backed by a field.
        /// </summary>
        public abstract DetectionInfoBase DetectionInfo
        {
            get;
        }

        /// <summary>
        /// Not read from XML; it stays null unless assigned.
        /// </summary>
        [XmlIgnore]
        public IList<StartProcessActionInfo> PostInstallActions
        {
            get;
            set;
        }
    }
}
