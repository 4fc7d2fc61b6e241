/*
 * Finds a product's quick-start Start Menu shortcut. It scans the install packages for MSI
 * installers whose additional parameters hold both a link title and a link path, then checks that
 * the path names an existing file under the all-users Start Menu Programs folder. The first
 * package passing both checks yields a title and full-path pair; otherwise null is returned.
 */
using System;
using System.IO;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.ControlPanel.Helpers
{
    public class QuickStartLinkHelper
    {
        private const string LinkTitleKey = "QuickStartLinkTitle";
        private const string LinkPathKey = "QuickStartLinkPath";

        /// <summary>
        /// Packages are tried in order, so a package with both keys but no file on disk is skipped
        /// rather than ending the search.
        /// </summary>
        public virtual QuickStartLink GetQuickStartLink(ProductVersionBase productVersionBase)
        {
            foreach (var installPackage in productVersionBase.InstallInfo.InstallPackages)
            {
                if (installPackage.Installer is IMsiInstallerInfo)
                {
                    var additionalParameters = ((IMsiInstallerInfo) installPackage.Installer).AdditionalParameters;

                    if (additionalParameters.ContainsKey(LinkTitleKey) &&
                        additionalParameters.ContainsKey(LinkPathKey))
                    {
                        var linkPath = additionalParameters[LinkPathKey];
                        string shortcutFullPath;
                        if (TryGetStartMenuShortcutFullPath(linkPath, out shortcutFullPath))
                        {
                            var linkTitle = additionalParameters[LinkTitleKey];
                            return new QuickStartLink(linkTitle, shortcutFullPath);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A subPath of "Suite\Demos.lnk" becomes CommonStartMenu\Programs\Suite\Demos.lnk; if
        /// subPath is rooted, Path.Combine returns it unchanged.
        /// </summary>
        protected virtual bool TryGetStartMenuShortcutFullPath(string subPath, out string path)
        {
            string allUsersStartMenuDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
            string allUsersStartMenuProgramsDirectoryPath = Path.Combine(allUsersStartMenuDirectoryPath, "Programs");
            string shortCutPath = Path.Combine(allUsersStartMenuProgramsDirectoryPath, subPath);

            if (File.Exists(shortCutPath))
            {
                path = shortCutPath;
                return true;
            }

            path = null;
            return false;
        }

        /// <summary>
        /// Title and path have private setters, so they are fixed once constructed.
        /// </summary>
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
}
