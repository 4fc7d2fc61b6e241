/*
 * Plain record of a file version: a semantic version string and a title.
 */
namespace Telerik.CommonInstaller.DataModels
{
    public class FileVersion
    {
        public string SemVer { get; set; }

        public string Title { get; set; }
    }
}
