using System;
using Telerik.OperationFramework;

namespace Telerik.CommonInstaller.Operations.Download
{
    /// <summary>
    /// What every download operation needs: where the file goes, its expected size, and whom to ask
    /// whether to try again after a failure.
    /// </summary>
    public abstract class DownloadOperationStartInfoBase : OperationStartInfoBase
    {
        protected DownloadOperationStartInfoBase(string operationTitle, string downloadItemName, string targetFileName, long fileSize, Func<string, bool> checkShouldRetryCallback)
            : base(operationTitle, downloadItemName)
        {
            this.TargetFileName = targetFileName;
            this.FileSize = fileSize;
            this.CheckShouldRetryCallback = checkShouldRetryCallback;
        }

        public string TargetFileName { get; private set; }

        public long FileSize { get; private set; }

        public Func<string, bool> CheckShouldRetryCallback { get; private set; }
    }
}
