/*
 * Carries the base download parameters plus an integer file id. It makes the operation it creates
 * a measured download, which reports that id to the tracking service when the download starts and
 * ends.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    public class MeasuredDownloadOperationStartInfo : DownloadOperationStartInfo
    {
        public MeasuredDownloadOperationStartInfo(
            string operationTitle,
            IList<IDownloadMirrorInfo> mirrorInfos,
            string targetFileName,
            long fileSize,
            Func<string, bool> checkShouldRetryCallback,
            int fileId)
            : base(operationTitle, mirrorInfos, targetFileName, fileSize, checkShouldRetryCallback)
        {
            this.FileId = fileId;
        }

        public int FileId { get; private set; }

        /// <summary>
        /// The operation gets this start info, so it can read the FileId, the target file name and
        /// the mirror list for its reports.
        /// </summary>
        protected override OperationBase CreateOperation()
        {
            return new MeasuredDownloadOperation(this);
        }
    }
}
