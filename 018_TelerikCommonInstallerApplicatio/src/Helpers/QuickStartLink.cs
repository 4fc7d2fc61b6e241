/*
 * Immutable pair of a display title and a full file path for a quick start shortcut, both set once
 * in the constructor.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    public class QuickStartLink
    {
        public QuickStartLink(string linkTitle, string linkPath)
        {
            LinkTitle = linkTitle;
            LinkPath = linkPath;
        }

        public string LinkTitle { get; private set; }

        public string LinkPath { get; private set; }
    }
}
