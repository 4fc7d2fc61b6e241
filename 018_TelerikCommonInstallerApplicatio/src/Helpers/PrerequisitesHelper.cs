/*
 * Works out which prerequisite packages of one or more install packages still need installing.
 * Each single-package method walks the package's prerequisite tree through
 * GetMissingPrerequisitesRecursive, optionally filters the result by blocked state, and projects
 * each prerequisite to its install package. The list overloads run the single-package method once
 * per package and merge the results without repeats through ComposeDistinctList. Each recursive
 * call builds its own InstallationStateCache to read install states.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels.Comparers;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class PrerequisitesHelper : IPrerequisitesHelper
    {
        public IList<IInstallPackage> GetMissingPrerequisites(IInstallPackage installerInfo)
        {
            return GetMissingPrerequisitesRecursive(installerInfo.Installer.Prerequisites).Select(i => i.InstallPackage)
                .ToArray();
        }

        /// <summary>
        /// A blocked prerequisite is kept only when it is also Critical, so a blocked non-critical
        /// one appears neither here nor in the not-blocked list.
        /// </summary>
        public IList<IInstallPackage> GetMissingBlockedPrerequisites(IInstallPackage installerInfo)
        {
            return GetMissingPrerequisitesRecursive(installerInfo.Installer.Prerequisites)
                .Where(x => x.CheckBlocked() && x.Critical)
                .Select(i => i.InstallPackage)
                .ToArray();
        }

        /// <summary>
        /// No Critical check here: every not-blocked prerequisite is returned, critical or not.
        /// </summary>
        public IList<IInstallPackage> GetMissingNotBlockedPrerequisites(IInstallPackage installerInfo)
        {
            return GetMissingPrerequisitesRecursive(installerInfo.Installer.Prerequisites)
                .Where(x => !x.CheckBlocked())
                .Select(i => i.InstallPackage)
                .ToArray();
        }

        public IList<IInstallPackage> GetMissingPrerequisites(IList<IInstallPackage> installPackages)
        {
            return
                ComposeDistinctList(installPackages, x => this.GetMissingPrerequisites(x));
        }

        public IList<IInstallPackage> GetMissingBlockedPrerequisites(IList<IInstallPackage> installPackages)
        {
            return
                ComposeDistinctList(installPackages, x => this.GetMissingBlockedPrerequisites(x));
        }

        public IList<IInstallPackage> GetMissingNotBlockedPrerequisites(IList<IInstallPackage> installPackages)
        {
            return
                ComposeDistinctList(installPackages, x => this.GetMissingNotBlockedPrerequisites(x));
        }

        /// <summary>
        /// Depth-first walk. A prerequisite is reported when it is not already listed, its
        /// installer is not Installed, and CheckApplicable passes. Its own missing prerequisites
        /// are added before it, so dependencies come ahead of dependents: if A needs B and B needs
        /// nothing, the result is [B, A]. Nested lists are null-checked, but the top-level list
        /// passed in must not be null.
        /// </summary>
        private static IList<IPrerequisiteInfo> GetMissingPrerequisitesRecursive(IList<IPrerequisiteInfo> prerequisites)
        {
            IList<IPrerequisiteInfo> missingPrerequisites = new List<IPrerequisiteInfo>();
            var cache = new InstallationStateCache();
            foreach (var prerequisite in prerequisites)
            {
                // The Contains test runs first, so a repeated prerequisite is skipped before its
                // install state is looked up. CheckApplicable runs last.
                if (!missingPrerequisites.Contains(prerequisite)
                    && cache.GetInstallationState(prerequisite.InstallPackage.Installer) != InstallationState.Installed
                    && prerequisite.CheckApplicable())
                {
                    if (prerequisite.InstallPackage.Installer.Prerequisites != null
                        && prerequisite.InstallPackage.Installer.Prerequisites.Count > 0)
                    {
                        // Nested results are merged without repeating entries already listed, and
                        // this happens before the parent is added.
                        missingPrerequisites.AddIfNotPresent(GetMissingPrerequisitesRecursive(prerequisite.InstallPackage.Installer.Prerequisites));
                    }

                    missingPrerequisites.Add(prerequisite);
                }
            }

            return missingPrerequisites;
        }

        /// <summary>
        /// Concatenates the per-element results in input order, dropping entries already collected.
        /// Empty input gives an empty list.
        /// </summary>
        private static IList<T1> ComposeDistinctList<T1, T2>(IList<T2> list,System.Func<T2, IList<T1>> composeFunction)
        {
            var missingPackages = new List<T1>();
            foreach (var element in list)
            {
                missingPackages.AddIfNotPresent(composeFunction(element));
            }

            return missingPackages;
        }
    }
}
