/*
 * Describes a download over a list of mirrors and creates the DownloadOperation that runs it.
 * Equality and the hash code use only the target file name, ignoring case. So two requests for the
 * same file count as one, whatever their mirrors, title or size.
 */
using System;
using System.Collections.Generic;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.Download
{
    /// <summary>
    /// A download that tries its mirrors in turn; two start infos for the same target file are the
    /// same download.
    /// </summary>
    public class DownloadOperationStartInfo : DownloadOperationStartInfoBase
    {
        public DownloadOperationStartInfo(string operationTitle, string downloadItemName, IList<IDownloadMirrorInfo> mirrorInfos, string targetFileName, long fileSize, Func<string, bool> checkShouldRetryCallback)
            : base(operationTitle, downloadItemName, targetFileName, fileSize, checkShouldRetryCallback)
        {
            this.MirrorInfos = mirrorInfos;
        }

        /// <summary>
        /// Order matters: the operation picks the first mirror in this list that is not marked bad.
        /// </summary>
        public IList<IDownloadMirrorInfo> MirrorInfos { get; private set; }

        protected override OperationBase CreateOperation()
        {
            return new DownloadOperation(this);
        }

        protected override bool EqualTo(object obj)
        {
            var other = obj as DownloadOperationStartInfo;
            return other != null && string.Equals(other.TargetFileName, this.TargetFileName, StringComparison.OrdinalIgnoreCase);
        }

        protected override int GenerateHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.TargetFileName);
        }
    }
}
