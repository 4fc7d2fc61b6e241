/*
 * Finds a quick start shortcut for a product version. It reads a title and a relative path from
 * the AdditionalParameters of the version's MSI packages, then resolves the path under the
 * all-users Start Menu Programs folder read from the registry Shell Folders key. The first package
 * that has both parameters and whose resolved file exists supplies the link; otherwise the result
 * is null. Registry and file access go through injected operators, and the parameterless
 * constructor supplies the default implementations.
 */
using System.IO;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class QuickStartLinkHelper
    {
        /// <summary>
        /// Both keys must be present in a package's parameters. A package that has only one of them
        /// is skipped.
        /// </summary>
        private const string LinkTitleKey = "QuickStartLinkTitle";
        private const string LinkPathKey = "QuickStartLinkPath";

        private const string ShellFoldersRegistryKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        private const string CommonProgramsRegistryValue = "Common Programs";
        
        private readonly IRegistryOperator registryOperator;
        private readonly IFileSystemOperator fileSystemOperator;

        public QuickStartLinkHelper()
            : this(new RegistryOperator(), new FileSystemOperator())
        {
        }

        public QuickStartLinkHelper(IRegistryOperator registryOperator, IFileSystemOperator fileSystemOperator)
        {
            this.registryOperator = registryOperator;
            this.fileSystemOperator = fileSystemOperator;
        }

        /// <summary>
        /// A package whose shortcut file is missing does not end the search, so later packages are
        /// still tried. The registry key is read again for each candidate package.
        /// </summary>
        public virtual QuickStartLink GetQuickStartLink(ProductVersion productVersion)
        {
            foreach (var package in productVersion.InstallInfo.InstallPackages)
            {
                if (package.Installer is IMsiInstallerInfo)
                {
                    var additionalParameters = ((IMsiInstallerInfo) package.Installer).AdditionalParameters;

                    if (additionalParameters.ContainsKey(LinkTitleKey) && additionalParameters.ContainsKey(LinkPathKey))
                    {
                        var linkPath = additionalParameters[LinkPathKey];
                        string linkFullPath;
                        if (this.TryGetStartMenuShortcutFullPath(linkPath, out linkFullPath))
                        {
                            return new QuickStartLink(additionalParameters[LinkTitleKey], linkFullPath);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every failure returns false with path set to null: a missing key, a missing value, a
        /// value that is not a string, or a file that does not exist. For example, folder "C:\P"
        /// and subPath "App\Start.lnk" give "C:\P\App\Start.lnk". Because of how Path.Combine
        /// works, a rooted subPath replaces the folder.
        /// </summary>
        private bool TryGetStartMenuShortcutFullPath(string subPath, out string path)
        {
            var key = registryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, RegistryPlatform.Default,
                                                             ShellFoldersRegistryKey, false);

            if (key == null)
            {
                path = null;
                return false;
            }

            var startMenuFolderRequest = key.GetValue(CommonProgramsRegistryValue);
            if (startMenuFolderRequest == null)
            {
                path = null;
                return false;
            }

            var startMenuFolder = startMenuFolderRequest as string;
            if (startMenuFolder == null)
            {
                path = null;
                return false;
            }

            var startMenuPath = Path.Combine(startMenuFolder, subPath);

            if (this.fileSystemOperator.FileExists(startMenuPath))
            {
                path = startMenuPath;
                return true;
            }

            path = null;
            return false;
        }
    }
}
