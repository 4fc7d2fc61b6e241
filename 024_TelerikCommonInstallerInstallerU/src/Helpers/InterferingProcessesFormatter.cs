/*
 * Turns application names into a message: a header line asking the user to close them, then one
 * indented dash line per name. An empty input gives just the header.
 */
using System.Collections.Generic;
using System.Text;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public static class InterferingProcessesFormatter
    {
        public static string GetString(IEnumerable<string> runningApplications)
        {
            var builder = new StringBuilder();
            builder.AppendLine("The installer has detected that following applications are running that may interfere with installation. Please close the following applications before proceeding:");
            foreach (var app in runningApplications)
            {
                builder.AppendLine(string.Format("    - {0}", app));
            }
            return builder.ToString();
        }
    }
}
