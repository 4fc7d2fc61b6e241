/*
 * Contract for copying a file into a backup directory.
 */
namespace Telerik.CommonInstaller.SystemWrappers.FileSystem
{
    public interface ISimpleFileBackup
    {
        void Backup(string filePath, string directory);
    }
}
