/*
 * Plain data record for one downloadable file: its id, owning release, hash, name, extensions,
 * size, user data with its type, and tags.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class DownloadFile
    {
        public Guid Id { get; set; }

        public Guid ReleaseId { get; set; }

        public string Hash { get; set; }

        public string Name { get; set; }

        public string Extensions { get; set; }

        public long Size { get; set; }

        public string UserData { get; set; }

        public string UserDataType { get; set; }

        public string[] Tags { get; set; }
    }
}
