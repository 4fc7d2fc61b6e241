/*
 * Starts a separate browser executable that sits in the same folder as this assembly and passes it
 * a URL. The process proxy and file-system operator are created in the constructor and used only
 * by Launch.
 */
using System.Reflection;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.Diagnostics;
using Telerik.Sso.Browser;

namespace Telerik.CommonInstaller.DataAccess.Login
{
    internal class BrowserLauncher : IBrowserLauncher
    {
        private const string BrowserProcessName = "Telerik.CommonInstaller.BrowserProcess.exe";

        private readonly IProcessProxy processProxy;
        private readonly IFileSystemOperator fileOperator;

        public BrowserLauncher()
        {
            this.processProxy = new ProcessProxy();
            this.fileOperator = new FileSystemOperator();
        }

        public void Launch(string url)
        {
            // Location is the full path of the assembly file itself. Its directory plus the
            // executable name is where the browser process must be deployed, and RunAsShellUser
            // receives that path with the URL as its argument.
            string curExecAssemblyDirLocation = Assembly.GetExecutingAssembly().Location;
            string execAssemblyDirLocation = this.fileOperator.GetDirectoryName(curExecAssemblyDirLocation);
            string browserProcessLocation = this.fileOperator.CombinePath(execAssemblyDirLocation, BrowserProcessName);

            this.processProxy.RunAsShellUser(browserProcessLocation, url);
        }
    }
}
