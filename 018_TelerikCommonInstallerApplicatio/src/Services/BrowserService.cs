using System;
using System.Diagnostics;

using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.Application.Services
{
	public class BrowserService : IBrowserService
	{
		private const string UrlAssociationsRegistryKeyPath = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
		private const string DefaultBrowserPathRegistryKeyFormatString = @"SOFTWARE\Classes\{0}\shell\open\command";

        private static readonly string BrowserFailedToStartFormatString = "Failed to start browser for url:" + Environment.NewLine + "{0}";
        private static readonly BrowserService BrowserServiceInstance = new BrowserService();
		
		private BrowserService()
		{
		}

        public bool TryOpenUrl(string url)
        {
            var browserProcessStart = string.Empty;

            // Test for valid url.
            try
            {
                var urlProcessor = new UrlProcessor();
                browserProcessStart = urlProcessor.GetProcessedUrl(url);
            }
            catch
            {
                RaiseBrowserFailedToStart(url);
                return false;
            }

			// Try to open url for preset browser (Registry).
            try
            {
                Process.Start(browserProcessStart);
                return true;
            }
            catch
            {
                // Empty on purpose.
            }

			// Try to open url for default browser.
			try
			{
				var registryOperator = new RegistryOperator();
				var defaultBrowserProgId = this.GetDefaultBrowserProgId(registryOperator);
				Process.Start(this.GetDefaultBrowserPath(defaultBrowserProgId, registryOperator), url);
				return true;
			}
			catch 
			{
				// Empty on purpose.
			}

			// Try to open url for IE.
            try
            {
                Process.Start("IExplore.exe", url);
                return true;
            }
            catch
            {
            }

            // If everthing failed.
            RaiseBrowserFailedToStart(url);
            return false;
        }

		private string GetDefaultBrowserProgId(RegistryOperator registryOperator)
		{
			// Obtain the name of the browser (e.g. "FirefoxURL")
			var registryKey = registryOperator.OpenRegistryKey(RegistryRoot.HKEY_CURRENT_USER, RegistryPlatform.Implicit, UrlAssociationsRegistryKeyPath, false);
			var defaultBrowserProgId = registryKey.GetValue("ProgId") as string;
			return defaultBrowserProgId;
		}

		private string GetDefaultBrowserPath(string progId, RegistryOperator registryOperator)
		{
			// Obtain the default browser application (e.g. "C:\Program Files\Mozilla Firefox\firefox.exe")
			var defaultBrowserPathRegistryKeyPath = string.Format(DefaultBrowserPathRegistryKeyFormatString, progId);
			var registryKey = registryOperator.OpenRegistryKey(RegistryRoot.HKEY_CURRENT_USER, RegistryPlatform.Implicit, defaultBrowserPathRegistryKeyPath, false);
			
			// Fall back to the classes root when the key is missing for the current user.
			if (registryKey == null)
			{
				registryKey = registryOperator.OpenRegistryKey(RegistryRoot.HKEY_CLASSES_ROOT, RegistryPlatform.Implicit, string.Format(@"{0}\shell\open\command", progId), false);
			}

			// Clean the browser start path from code left over.
			var defaultBrowser = ((string)registryKey.GetValue(null)).Split(new[] { '\"' })[1];
			return defaultBrowser;
		}
        
		private void RaiseBrowserFailedToStart(string url)
        {
            MessageService.Instance.ShowDialog("Failed to start browser", string.Format(BrowserFailedToStartFormatString, url));
        }

        public static BrowserService Instance
        {
            get
            {
                return BrowserServiceInstance;
            }
        }
	}
}
