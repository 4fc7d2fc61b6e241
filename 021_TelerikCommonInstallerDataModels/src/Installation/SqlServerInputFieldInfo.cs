/*
 * Input field for a SQL Server connection. Its *Property attributes are plain strings for found
 * status, status check, address, authentication, user name and password. IgnoreValidationError is
 * kept as text rather than a bool, and ValidationErrorMessage holds message text. A missing
 * attribute leaves its property null.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class SqlServerInputFieldInfo : InputFieldInfo
    {
        [XmlAttribute]
        public string ServerFoundProperty { get; set; }

        [XmlAttribute]
        public string ServerStatusOkProperty { get; set; }

        [XmlAttribute]
        public string ServerAddressProperty { get; set; }

        [XmlAttribute]
        public string ServerAuthenticationProperty { get; set; }

        [XmlAttribute]
        public string UsernameProperty { get; set; }

        [XmlAttribute]
        public string PasswordProperty { get; set; }

        [XmlAttribute]
        public string IgnoreValidationError { get; set; }

        [XmlAttribute]
        public string ValidationErrorMessage { get; set; }
    }
}
