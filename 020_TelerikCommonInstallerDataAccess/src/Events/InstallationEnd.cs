/*
 * Log event recording the end of an installation. It carries the same four identifiers as the
 * download events, copied from a DownloadOptionFile, plus license data as a Json.NET JObject, an
 * outcome status and the elapsed seconds.
 */
using Telerik.CommonInstaller.DataModels;
using Newtonsoft.Json.Linq;
using System;

namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class InstallationEnd : ILogEvent
    {
        public InstallationEnd(DownloadOptionFile file, JObject licenseInfo, string status, int elapsedSeconds)
        {
            ProductId = file.ProductId;
            ReleaseId = file.ReleaseId;
            DownloadOptionId = file.DownloadOptionId;
            ArtifactId = file.FileId;
            // The JObject reference is stored as passed, with no copy and no null check.
            LicenseInfo = licenseInfo;
            Status = status;
            ElapsedSeconds = elapsedSeconds;
        }

        public int ProductId { get; private set; }
        
        public Guid ReleaseId { get; private set; }
        
        public Guid DownloadOptionId { get; private set; }

        public Guid ArtifactId { get; private set; }

        public JObject LicenseInfo { get; private set; }

        public string Status { get; private set; }

        public int ElapsedSeconds { get; private set; }

        public string GetLogType()
        {
            return "InstallationEnd";
        }
    }
}
