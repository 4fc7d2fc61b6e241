/*
 * Post-install step that describes a process to launch: file name, working directory, window
 * options, title and an optional input field id, all read from XML attributes. Equals and
 * GetHashCode use the same seven values and leave out InputFieldId, so actions that differ only in
 * it count as equal in sets and dictionaries. WindowStyle stays as text and is mapped to
 * ProcessWindowStyle on each read.
 */
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Installation;

namespace Telerik.CommonInstaller.DataModels.PostInstallerActions
{
    using System.Diagnostics;

    public class StartProcessActionInfo 
    {
        [XmlAttribute("InputField")]
        public string InputFieldId { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Title { get; set; }

        [XmlAttribute]
        public string ProcessFileName { get; set; }

        [XmlAttribute]
        public string Directory { get; set; }

        [XmlAttribute]
        public bool CreateNoWindow { get; set; }

        [XmlAttribute]
        public bool UseShellExecute { get; set; }
        
        [XmlAttribute]
        public string WindowStyle { get; set; }

        [XmlIgnore]
        public ProcessWindowStyle ProcessWindowStyle => GetProcessWindowStyle();

        public override int GetHashCode()
        {
            int unique = 83;
            // Polynomial hash with base 83. It starts at 1, and each step computes h * 83 plus the
            // next field's hash, so swapping two values changes the result. Null strings add 0,
            // and overflow wraps in the default unchecked context.
            return ((((((1 * unique + (Id?.GetHashCode() ?? 0)) * unique + (Title?.GetHashCode() ?? 0)) * unique + (ProcessFileName?.GetHashCode() ?? 0)) * unique + (Directory?.GetHashCode() ?? 0)) * unique + CreateNoWindow.GetHashCode()) * unique + UseShellExecute.GetHashCode()) * unique + (WindowStyle?.GetHashCode() ?? 0);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Null and unrelated types are unequal, while derived types pass this test.
            if (!(obj is StartProcessActionInfo other))
            {
                return false;
            }

            // WindowStyle is compared as raw text, so "normal" and null are unequal here even
            // though both map to ProcessWindowStyle.Normal.
            if (Id != other.Id ||
                Title != other.Title ||
                ProcessFileName != other.ProcessFileName ||
                Directory != other.Directory ||
                CreateNoWindow != other.CreateNoWindow ||
                UseShellExecute != other.UseShellExecute ||
                WindowStyle != other.WindowStyle)
            {
                return false;
            }

            return true;
        }

        private ProcessWindowStyle GetProcessWindowStyle()
        {
            // Matching is case-sensitive; null, empty or unknown text such as "hidden" falls back
            // to Normal.
            switch (WindowStyle)
            {
                case "Normal":
                    return ProcessWindowStyle.Normal;
                case "Hidden":
                    return ProcessWindowStyle.Hidden;
                case "Maximized":
                    return ProcessWindowStyle.Maximized;
                case "Minimized":
                    return ProcessWindowStyle.Minimized;
                default:
                    return ProcessWindowStyle.Normal;
            }
        }
    }
}
