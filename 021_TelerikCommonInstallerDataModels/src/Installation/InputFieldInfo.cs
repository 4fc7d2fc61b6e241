/*
 * Abstract base for installer input fields; each derived field adds its own attributes on top of
 * Id.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public abstract class InputFieldInfo
    {
        [XmlAttribute]
        public string Id { get; set; }
    }
}
