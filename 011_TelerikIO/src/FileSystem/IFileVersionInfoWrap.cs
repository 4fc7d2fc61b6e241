/*
 * Read-only view of a file's version, description and product name.
 */
namespace Telerik.IO.FileSystem
{
    public interface IFileVersionInfoWrap
    {
        string FileVersion { get; }

        string FileDescription { get; }

        string ProductName { get; }
    }
}
