using System;
using System.Reflection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// The version of the running program (its entry assembly).
    /// </summary>
    public static class ApplicationVersionHelper
    {
        public static Version ApplicationVersion
        {
            get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version; }
        }
    }
}
