/*
 * Describes one ranged download from a mirror for the operation framework. It carries the mirror
 * and file descriptions along with the base download settings, bases its identity on the mirror
 * alone, and builds the matching ByteRangeDownloadOperation when asked for one.
 */
using System;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.Operations.ByteRangeDownloader;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations
{
    public class ByteRangeDownloadOperationStartInfo : DownloadOperationStartInfoBase
    {
        public ByteRangeDownloadOperationStartInfo(string operationTitle, string downloadItemName, ICdnMirrorInfo mirrorInfo, string targetFileName, long fileSize, DownloadOptionFile downloadFile, Func<string, bool> checkShouldRetryCallback)
            : base(operationTitle, downloadItemName, targetFileName, fileSize, checkShouldRetryCallback)
        {
            this.MirrorInfo = mirrorInfo;
            this.DownloadFile = downloadFile;
        }

        public ICdnMirrorInfo MirrorInfo { get; private set; }

        public DownloadOptionFile DownloadFile { get; private set; }

        public override string ToString()
        {
            // Index 0 is the line break, so the output puts the title on one line and the mirror
            // info's own ToString on the next.
            return string.Format("OperationTitle: {1}{0}DownloadAddress: {2}", Environment.NewLine, this.OperationTitle, this.MirrorInfo);
        }

        protected override bool EqualTo(object obj)
        {
            var byteRangeDownloadOperationInfo = obj as ByteRangeDownloadOperationStartInfo;
            if (byteRangeDownloadOperationInfo == null)
            {
                return false;
            }

            // Equality compares only the mirror-based hash codes. Two start infos with different
            // titles or target files but equal-hashing mirrors count as the same.
            return byteRangeDownloadOperationInfo.GenerateHashCode() == this.GenerateHashCode();
        }

        protected override int GenerateHashCode()
        {
            var mirrorInfoComparer = new DownloadMirrorInfoComparer();
            return mirrorInfoComparer.GetHashCode(this.MirrorInfo);
        }

        protected override OperationBase CreateOperation()
        {
            // The new operation receives this start info itself.
            return new Telerik.Installers.Downloader.ByteRangeDownloadOperation(this);
        }
    }
}
