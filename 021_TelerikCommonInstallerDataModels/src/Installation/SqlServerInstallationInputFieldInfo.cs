/*
 * Input field with no data beyond its inherited Id; only its type sets it apart.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class SqlServerInstallationInputFieldInfo : InputFieldInfo
    {
    }
}
