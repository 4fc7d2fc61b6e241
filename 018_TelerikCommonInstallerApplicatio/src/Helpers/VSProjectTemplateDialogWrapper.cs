/*
 * Starts the executable at a given path with a /command argument that runs
 * File.SelectProjectTemplate for the Telerik node, and compares wrappers by that path.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System.Diagnostics;

    public class VSProjectTemplateDialogWrapper
    {
        private const string SelectTelerikProjectTemplatesNodeCommand = "\"File.SelectProjectTemplate ^\"Telerik^\" N/A\"";
        private readonly string path;

        public VSProjectTemplateDialogWrapper(string path)
        {
            this.path = path;
        }

        public void LaunchAndSelectTelerikProjectTemplate()
        {
            Process.Start(new ProcessStartInfo()
            {
                FileName = this.path,
                Arguments = string.Format("/command {0}", SelectTelerikProjectTemplatesNodeCommand)
            });
        }

        public override bool Equals(object obj)
        {
            var dialogWrapper = obj as VSProjectTemplateDialogWrapper;

            if (dialogWrapper == null)
            {
                return false;
            }

            // Equals and GetHashCode both use the path, compared as an ordinal, case-sensitive
            // string, so wrappers for the same executable behave as equal in sets and
            // dictionaries.
            return this.path.Equals(dialogWrapper.path);
        }

        public override int GetHashCode()
        {
            return this.path.GetHashCode();
        }
    }
}
