/*
 * Turns an ordered list of operation start infos into a map from each info to the infos it must
 * wait for, based on each item's type and position. Actions wait on the item just before them. Exe
 * and msi installations wait on the nearest earlier installation and the nearest earlier download.
 * Downloads wait on nothing, and any other type waits on every earlier item. The map keeps input
 * order, enumerating it yields the infos themselves, and GetDependencies finds an entry using
 * Equals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Operations.Installation.Exe;
using Telerik.CommonInstaller.Operations.Installation.Msi;
using Telerik.OperationFramework;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations
{
    public class OperationInfoDependencies : IOperationInfoDependencies
    {
        /// <summary>
        /// A list of pairs rather than a dictionary, kept in input order. Lookups scan it from the
        /// start.
        /// </summary>
        private readonly List<KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>> operationInfoDependencies;

        public OperationInfoDependencies(IList<OperationStartInfoBase> operationInfos)
        {
            this.operationInfoDependencies = new List<KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>>();

            this.Initialize(operationInfos);
        }

        public int Count
        {
            get { return this.operationInfoDependencies.Count; }
        }

        public IEnumerable<OperationStartInfoBase> GetDependencies(OperationStartInfoBase operationInfo)
        {
            // The first pair whose key Equals the argument wins. An info that is not in the map
            // leaves the array empty, and indexing it throws IndexOutOfRangeException.
            var dependencies = 
                this.operationInfoDependencies.Where(kvp => kvp.Key.Equals(operationInfo))
                                              .ToArray()[0];
            return dependencies.Value;
        }

        public IEnumerator<OperationStartInfoBase> GetEnumerator()
        {
            foreach (var kvp in this.operationInfoDependencies)
            {
                yield return kvp.Key;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private void Initialize(IList<OperationStartInfoBase> operationInfos)
        {
            // Distinct uses the infos' own Equals and GetHashCode, so two separate objects that
            // compare equal also count as duplicates. The exception message lists every title, not
            // only the repeated ones.
            if (operationInfos.Distinct().Count() != operationInfos.Count)
            {
                throw new ArgumentException(
                    string.Format("Duplicate operationInfos not allowed ({0}).",
                        string.Join(", ", operationInfos.Select(o => o.OperationTitle).ToArray())),
                    "operationInfos");
            }

            for (int i = 0; i < operationInfos.Count; i++)
            {
                KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>> operationInfoDependencyRecord
                    = new KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>();
                // The type tests run in this order, so an info that matches more than one of the
                // checked types takes the first branch it matches.
                if (operationInfos[i] is ActionOperationStartInfo)
                {
                    var actionInfoDependencies = this.GetActionInfoDependencies(i, operationInfos);
                    operationInfoDependencyRecord = new KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>(operationInfos[i], actionInfoDependencies);
                }
                else if (operationInfos[i] is ExeInstallationOperationStartInfo)
                {
                    var exeInstallationInfoDependencies = this.GetInstallationInfoDependencies(i, operationInfos);
                    operationInfoDependencyRecord = new KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>(operationInfos[i], exeInstallationInfoDependencies);
                }
                else if (operationInfos[i] is MsiInstallationOperationStartInfo)
                {
                    var msiInstallationInfoDependencies = this.GetInstallationInfoDependencies(i, operationInfos);
                    operationInfoDependencyRecord = new KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>(operationInfos[i], msiInstallationInfoDependencies);
                }
                else if (operationInfos[i] is DownloadOperationStartInfoBase)
                {
                    // Downloads have no prerequisites, whatever their position in the list.
                    var downloadInfoDependencies = this.GetDownloadInfoDependencies();
                    operationInfoDependencyRecord = new KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>(operationInfos[i], downloadInfoDependencies);                
                }
                else
                {
                    var defaultDependencies = this.GetDefaultDependencies(i, operationInfos);
                    operationInfoDependencyRecord = new KeyValuePair<OperationStartInfoBase, IEnumerable<OperationStartInfoBase>>(operationInfos[i], defaultDependencies);                                    
                }

                this.operationInfoDependencies.Add(operationInfoDependencyRecord);
            }
        }

        private List<OperationStartInfoBase> GetActionInfoDependencies(int actionInfoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            List<OperationStartInfoBase> dependencies = new List<OperationStartInfoBase>();

            // Do we have at least two operation info records and the action is not the first operation?
            if (operationInfos.Count < 2 || actionInfoIndex < 1)
            {
                // No dependencies for this action info
                return dependencies;
            }

            // The item just before is taken whatever its type. For [download, action], the action
            // waits on the download.
            dependencies.Add(operationInfos[actionInfoIndex - 1]);
            return dependencies;
        }

        private List<OperationStartInfoBase> GetDownloadInfoDependencies()
        {
            return new List<OperationStartInfoBase>();
        }

        private List<OperationStartInfoBase> GetInstallationInfoDependencies(int installationInfoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            List<OperationStartInfoBase> dependencies = new List<OperationStartInfoBase>();

            // This early return is needed because TryGetPreviousOperationInfoIndex throws when the
            // list has fewer than two items.
            if (operationInfos.Count < 2)
            {
                return dependencies;
            }

            int previousMsiInstallationInfoIndex;
            if (this.TryGetPreviousInstallationInfoIndex(installationInfoIndex, out previousMsiInstallationInfoIndex, operationInfos))
            {
                // Linking each installation to the nearest earlier one makes installations wait on
                // each other in list order.
                dependencies.Add(operationInfos[previousMsiInstallationInfoIndex]);
            }

            // We always want to wait for the last download operation prior to this installation operation to complete 
            int previousDownloadInfoIndex;
            if (this.TryGetPreviousDownloadInfoIndex(installationInfoIndex, out previousDownloadInfoIndex, operationInfos))
            {
                // Example: for [D0, Msi1, D2, Exe3], Exe3 gets Msi1 and then D2. Msi1 gets only
                // D0, because no installation comes before it.
                dependencies.Add(operationInfos[previousDownloadInfoIndex]);
            }            
            
            return dependencies;
        }

        private IEnumerable<OperationStartInfoBase> GetDefaultDependencies(int infoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            List<OperationStartInfoBase> dependencies = new List<OperationStartInfoBase>();

            // Do we have fewer than two operation info records and is item index not > 0?
            if (operationInfos.Count < 2 && infoIndex < 1)
            {
                return dependencies;
            }

            // All operations depend on all previous ones
            for (int i = 0; i < infoIndex; i++)
            {
                // Example: the item at index 2 waits on items 0 and 1, in that order.
                dependencies.Add(operationInfos[i]);
            }

            return dependencies;
        }

        private bool TryGetPreviousInstallationInfoIndex(int operationInfoIndex, out int previousInstallationInfoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            previousInstallationInfoIndex = -1;

            int previousExeInstallationInfoIndex;
            var exeInfoExists = this.TryGetPreviousExeInstallationInfoIndex(operationInfoIndex, out previousExeInstallationInfoIndex, operationInfos);
            int previousMsiInstallationInfoIndex;
            var msiInfoExists = this.TryGetPreviousMsiInstallationInfoIndex(operationInfoIndex, out previousMsiInstallationInfoIndex, operationInfos);

            // The larger index is the nearer one: an exe at 1 and an msi at 3 gives 3. Equal
            // indices would pick the exe index.
            if (exeInfoExists && msiInfoExists)
            {
                if (previousExeInstallationInfoIndex < previousMsiInstallationInfoIndex)
                {
                    previousInstallationInfoIndex = previousMsiInstallationInfoIndex;
                    return true;
                }

                previousInstallationInfoIndex = previousExeInstallationInfoIndex;
                return true;
            }

            if (exeInfoExists)
            {
                previousInstallationInfoIndex = previousExeInstallationInfoIndex;
                return true;
            }

            if (msiInfoExists)
            {
                previousInstallationInfoIndex = previousMsiInstallationInfoIndex;
                return true;
            }

            return false;
        }

        private bool TryGetPreviousDownloadInfoIndex(int operationInfoIndex, out int previousDownloadInfoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            return this.TryGetPreviousOperationInfoIndex<DownloadOperationStartInfoBase>(operationInfoIndex, out previousDownloadInfoIndex, operationInfos);            
        }

        private bool TryGetPreviousExeInstallationInfoIndex(int operationInfoIndex, out int previousExeInstallationInfoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            return this.TryGetPreviousOperationInfoIndex<ExeInstallationOperationStartInfo>(operationInfoIndex, out previousExeInstallationInfoIndex, operationInfos);
        }

        private bool TryGetPreviousMsiInstallationInfoIndex(int operationInfoIndex, out int previousMsiInstallationInfoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            // The search matches MsiInstallationOperationStartInfoBase, so any info of that base
            // type counts as an earlier msi installation.
            return this.TryGetPreviousOperationInfoIndex<MsiInstallationOperationStartInfoBase>(operationInfoIndex, out previousMsiInstallationInfoIndex, operationInfos);
        }

        private bool TryGetPreviousOperationInfoIndex<T>(int operationInfoIndex, out int previousOperationInfoIndex, IList<OperationStartInfoBase> operationInfos)
        {
            previousOperationInfoIndex = -1;
            // Callers that return early when Count < 2 avoid this throw. It is raised before any
            // scanning.
            if (operationInfos.Count < 2)
            {
                throw new ArgumentException("OperationStartInfoBase instances count must be greater than 1.");
            }

            // Scanning backward from the item just before operationInfoIndex finds the nearest
            // match first. At index 0 the loop does not run, so the result is false and the index
            // stays -1.
            for (int j = operationInfoIndex - 1; j >= 0; j--)
            {
                if (operationInfos[j] is T)
                {
                    previousOperationInfoIndex = j;
                    return true;
                }
            }

            return false;
        }
    }
}
