/*
 * Reduces a status message to the text after its last colon, then after the first ". "; returns
 * false if there is no ". ".
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    internal class ProgressTextHelper
    {
        public static bool TryParseProgressText(string message, out string progressText)
        {
            progressText = message.Substring(message.LastIndexOf(':') + 1);
            if (progressText.IndexOf(". ") != -1)
            {
                // For example, "Step: 1. Copying" yields "Copying", with the skipped ". " counted
                // as 2 characters.
                progressText = progressText.Substring(progressText.IndexOf(". ") + 2);
                return true;
            }

            return false;
        }
    }
}
