/*
 * Checks whether a newer Control Panel release exists and, on request, downloads its MSI into a
 * per-instance temp folder, then launches msiexec on it and calls the caller's shutdown action.
 * The release info is fetched once from the product version service with the current user's
 * credentials and then cached. CheckControlPanelUpdateAvailable compares that release's file
 * version with the running application version. StartUpdateAsync runs the download on a
 * thread-pool delegate, re-raises its progress as this class's own event, and starts the installer
 * only when the download completes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.ProductVersionService;
using Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Application.Services
{
	public class UpdateService
	{
		private const string MsiExecFileName = "msiexec";
		/// <summary>
		/// {0} is the downloaded MSI path and {1} is the log path; /i installs the package, /l with
		/// flags writes a log, and the trailing pairs are passed to the package as properties.
		/// </summary>
		private const string ArgumentsFormatString = "/i \"{0}\" /limev \"{1}\" PROCESSTOWAIT=Telerik.CommonInstaller.ControlPanel STARTAFTERINSTALL=1";
		/// <summary>
		/// GetLogFileName fills {0} with a second-resolution local timestamp, so repeated runs in
		/// one folder get distinct log files.
		/// </summary>
		private const string LogFileNameFormatString = "TelerikControlPanelUpdate_{0}_log.txt";
		private const string ControlPanelInstallerFileName = "Telerik.CommonInstaller.ControlPanel.msi";

		private readonly ProductVersionServiceWrapper productVersionService;
		/// <summary>
		/// Unique folder under the system temp path, fixed in the constructor, so the download and
		/// install steps agree on the MSI location.
		/// </summary>
		private readonly string tempFolder;
		/// <summary>
		/// Shared instance, created on first access to Instance.
		/// </summary>
		private static UpdateService instance;
		/// <summary>
		/// Filled on the first read of ControlPanelLatestReleaseInfo; PerformUpadte reads this
		/// field directly, so that property (for example via CheckControlPanelUpdateAvailable) must
		/// be read before an update starts.
		/// </summary>
		private ControlPanelReleaseInfo controlPanelLatestReleaseInfo;

		/// <summary>
		/// Protected so callers go through Instance, while subclasses can pass in another service
		/// wrapper.
		/// </summary>
		protected UpdateService(ProductVersionServiceWrapper productVersionService)
		{
			this.productVersionService = productVersionService;
			this.tempFolder = this.GetTempFolder();
		}

		public event EventHandler<Helpers.DownloadProgressEventArgs> DownloadProgressChanged;

		public static UpdateService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new UpdateService(ProductVersionServiceWrapper.Instance);
				}
				return instance;
			}
		}

		public ControlPanelReleaseInfo ControlPanelLatestReleaseInfo
		{
			get
			{
				// The service is called once per instance; later reads return the cached info even
				// if a newer release appears.
				if (this.controlPanelLatestReleaseInfo == null)
				{
					this.controlPanelLatestReleaseInfo = this.productVersionService.GetControlPanelLatestRelease(AuthenticationService.Instance.CurrentUserCredential, ApplicationVersionHelper.ApplicationVersion.ToString());
				}
				return this.controlPanelLatestReleaseInfo;
			}
		}

		public bool CheckControlPanelUpdateAvailable()
		{
			Version currentVersion = ApplicationVersionHelper.ApplicationVersion;
			Version latestVersion;
			// A null or malformed FileVersion makes TryParseVersion return false, so the check
			// throws instead of guessing.
			if (!this.TryParseVersion(this.ControlPanelLatestReleaseInfo.FileVersion, out latestVersion))
			{
				throw new InvalidOperationException("Could not parse ControlPanelReleaseInfo.FileVersion.");
			}
			if (currentVersion >= latestVersion)
			{
				return false;
			}
			return true;
		}

		public void StartUpdateAsync(Action shutDownAction)
		{
			Action updateAction = () => this.StartUpdate(shutDownAction);
			// EndInvoke completes the thread-pool call and rethrows on that thread any exception
			// thrown by StartUpdate.
			AsyncCallback callback = (r) => updateAction.EndInvoke(r);
			updateAction.BeginInvoke(callback, null);
		}

		private void StartUpdate(Action shutDownAction)
		{
			this.PerformUpadte(shutDownAction);
		}

		private void PerformUpadte(Action shutDownAction)
		{
			string localFilePath = this.GetDownloadFilePath();
			// The GUID folder does not exist until the first download, so it has to be created
			// before the client writes into it.
			if (!Directory.Exists(Path.GetDirectoryName(localFilePath)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
			}

			// Built from the cached release: the URL, authentication cookie, SHA-1 hash and client
			// id all go to the download client.
			DownloadMirrorInfo downloadMirrorInfo = new DownloadMirrorInfo(
				this.controlPanelLatestReleaseInfo.DownloadUrl,
				this.controlPanelLatestReleaseInfo.AuthenticationCookie,
				this.controlPanelLatestReleaseInfo.Sha1Hash,
				this.controlPanelLatestReleaseInfo.ClientId);

			RetryingDownloadClient downloadClient = new RetryingDownloadClient(
				downloadMirrorInfo,
				localFilePath,
				this.controlPanelLatestReleaseInfo.FileSize,
				null);

			downloadClient.DownloadProgressChanged += this.RaiseDownloadProgressChanged;
			downloadClient.DownloadFileCompleted += (o, e) =>
			{
				// An error or a cancellation stops here, so the installer starts only after a
				// download that completed.
				if (e.Error != null)
				{
					throw e.Error;
				}

				if (e.Cancelled)
				{
					throw new UpdateCancelledException("Update download cancelled.");
				}

				StartInstall(shutDownAction);
			};

			// Returns as soon as the download starts; the install step runs later, inside the
			// completion handler.
			downloadClient.StartDownloadAsync();
		}

		private void StartInstall(Action shutDownAction)
		{
			var installProcess = new Process
			{
				StartInfo =
				{
					FileName = MsiExecFileName,
					Arguments = string.Format(ArgumentsFormatString, this.GetDownloadFilePath(), this.GetLogFileName())
				}
			};

			installProcess.Start();
			// Runs as soon as msiexec has started, without waiting for it to exit, so the caller
			// can close while the install proceeds.
			shutDownAction.Invoke();
		}

		private void RaiseDownloadProgressChanged(object sender, Operations.Download.DownloadProgressEventArgs args)
		{
			if (this.DownloadProgressChanged != null)
			{
				this.DownloadProgressChanged(this, new Application.Helpers.DownloadProgressEventArgs(args.DownloadProgress));
			}
		}

		private string GetDownloadFilePath()
		{
			return Path.Combine(this.tempFolder, ControlPanelInstallerFileName);
		}

		private string GetLogFileName()
		{
			string fileName = string.Format(LogFileNameFormatString, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
			return Path.Combine(this.tempFolder, fileName);
		}

		private string GetTempFolder()
		{
			string localFolder = Path.GetTempPath();
			var uniqueId = Guid.NewGuid().ToString();
			return Path.Combine(localFolder, uniqueId);
		}

		private bool TryParseVersion(string versionAsString, out Version latestVersion)
		{
			latestVersion = null;
			try
			{
				// The Version constructor needs two to four numeric parts: "1.2" parses, while "1"
				// or "abc" throws and the method returns false.
				latestVersion = new Version(versionAsString);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
