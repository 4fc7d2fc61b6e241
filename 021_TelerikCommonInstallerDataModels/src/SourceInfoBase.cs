/*
 * Base for source descriptions, holding the required disk space in bytes.
 */
namespace Telerik.CommonInstaller.DataModels
{
    public class SourceInfoBase
    {
        public long RequiredSpaceInBytes { get; set; }
    }
}
