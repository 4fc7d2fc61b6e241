/*
 * Supplies a per-user GUID that persists across runs, kept as encoded XML in the user settings
 * directory. GetUserGuid tries TryLoadUserGuid first and falls back to SaveUserGuid with a fresh
 * value only when nothing usable is stored, so later runs get the same GUID back. Existence checks
 * and directory creation go through the injected IFileSystemOperator, while the directory lookup
 * and encoding use DirectoryLocator and FileEncoder directly.
 */
using System;
using System.IO;
using System.Xml;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.ProductVersionService.Helpers
{
    public class MachineGuidDataHelper
    {
        private const string UserGuidDataFile = "User.data";
        private const string UserGuidNode = "UserGuid";

        private readonly IFileSystemOperator fileOperator;

        /// <summary>
        /// Uses the concrete FileSystemOperator; the other overload accepts any IFileSystemOperator
        /// implementation.
        /// </summary>
        public MachineGuidDataHelper()
            : this(new FileSystemOperator())
        {
        }

        public MachineGuidDataHelper(IFileSystemOperator fileOperator)
        {
            this.fileOperator = fileOperator;
        }

        public Guid GetUserGuid()
        {
            Guid? guidFromFile = TryLoadUserGuid();
            if (guidFromFile.HasValue)
            {
                return guidFromFile.Value;
            }
            // Reached when the file is missing or its UserGuid text is empty; in the empty case
            // the new value overwrites the existing file.
            var userGuid = Guid.NewGuid();
            this.SaveUserGuid(userGuid);

            return userGuid;
        }

        private void SaveUserGuid(Guid userGuid)
        {
            var directoryLocator = new DirectoryLocator();
            string directory = directoryLocator.GetUserSettingsDirectory();
            if (!this.fileOperator.DirectoryExists(directory))
            {
                this.fileOperator.CreateDirectory(directory);
            }

            var filePath = Path.Combine(directory, UserGuidDataFile);
            
            XmlDocument xmldoc = new XmlDocument();
            // The document holds only a root UserGuid element whose text is the GUID in the
            // default hyphenated form: 32 hex digits in 8-4-4-4-12 groups.
            XmlElement userGuidXml = xmldoc.CreateElement(UserGuidNode);
            userGuidXml.InnerText = userGuid.ToString();
            xmldoc.AppendChild(userGuidXml);
            FileEncoder.Encode(xmldoc.OuterXml, filePath);
        }

        private Guid? TryLoadUserGuid()
        {
            var directoryLocator = new DirectoryLocator();
            string directory = directoryLocator.GetUserSettingsDirectory();

            // Built the same way as in SaveUserGuid, so load and save always agree on the file
            // location.
            var filePath = Path.Combine(directory, UserGuidDataFile);

            if (!this.fileOperator.FileExists(filePath))
            {
                return null;
            }

            XmlDocument doc = new XmlDocument();
            string xmlString = FileEncoder.Decode(filePath);
            doc.LoadXml(xmlString);
            var userGuidString = doc.SelectSingleNode(UserGuidNode).InnerText;
            if (string.IsNullOrEmpty(userGuidString))
            {
                return null;
            }

            // A non-empty value that is not a valid GUID makes this constructor throw
            // FormatException, and that exception propagates out of GetUserGuid.
            return new Guid(userGuidString);
        }

        private static byte[] FromBase64String(string encodedString)
        {
            try
            {
                return Convert.FromBase64String(encodedString);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Failed to get string from Base64: {0}", encodedString), ex);
            }
        }
    }
}
