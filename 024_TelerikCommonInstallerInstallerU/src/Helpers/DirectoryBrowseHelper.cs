/*
 * Shows a folder picker rooted at My Computer with the given folder preselected. Returns the
 * chosen path, or the start folder unchanged when the dialog closes with anything but OK.
 */
using System;
using System.Windows.Forms;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
	public static class DirectoryBrowseHelper
	{
		public static string BrowseForFolder(string startFolder)
		{
			var folder = startFolder;
			using (var folderBrowserDialog = new FolderBrowserDialog())
			{
				folderBrowserDialog.Description = "Choose directory";
				folderBrowserDialog.SelectedPath = folder;
				folderBrowserDialog.ShowNewFolderButton = true;
				folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
				var result = folderBrowserDialog.ShowDialog();
				if(result == DialogResult.OK)
				{
					folder = folderBrowserDialog.SelectedPath;
				}
			}
			return folder;
		}
	}
}
