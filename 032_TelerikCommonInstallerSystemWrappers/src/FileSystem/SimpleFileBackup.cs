namespace Telerik.CommonInstaller.SystemWrappers.FileSystem
{
    /// <summary>
    /// Copies a file into a directory as "name.bak"; an older backup is kept and the new one gets
    /// the next free "name (n).bak".
    /// </summary>
    public class SimpleFileBackup : ISimpleFileBackup
    {
        private const string BackupExtension = ".bak";

        private readonly IFileSystemOperator fileSystemOperator;

        public SimpleFileBackup(IFileSystemOperator fileSystemOperator)
        {
            this.fileSystemOperator = fileSystemOperator;
        }

        public void Backup(string filePath, string directory)
        {
            // A file that is not there has nothing to back up.
            if (!this.fileSystemOperator.FileExists(filePath))
            {
                return;
            }

            string backupPath = this.fileSystemOperator.CombinePath(directory, this.fileSystemOperator.GetFileName(filePath) + BackupExtension);
            if (this.fileSystemOperator.FileExists(backupPath))
            {
                backupPath = this.fileSystemOperator.GetAlternativeFileName(backupPath);
            }

            this.fileSystemOperator.Copy(filePath, backupPath);
        }
    }
}
