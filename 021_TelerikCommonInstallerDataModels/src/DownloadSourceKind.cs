/*
 * Empty abstract base that lets DownloadSourceInfo.Kind hold different source-kind subtypes.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public abstract class DownloadSourceKind
    {
    }
}
