/*
 * Source description for a package taken from a file path, stored as the FileSource element's
 * text.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    [XmlRoot("FileSource")]
    public class FileSourceInfo : SourceInfoBase
    {
        [XmlText]
        public string TokenizedFilePath
        {
            get;
            set;
        }

        [XmlIgnore]
        public string FilePath
        {
            get
            {
                // Expansion runs on every read, so tokens such as %TEMP% use the current
                // environment; a null path makes the call throw ArgumentNullException.
                return Environment.ExpandEnvironmentVariables(TokenizedFilePath);
            }
        }
    }
}
