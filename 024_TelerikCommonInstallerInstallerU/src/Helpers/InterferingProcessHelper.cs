/*
 * Finds which applications tied to the given product codes currently have a running process.
 * Process definitions come from InterferingProcessRetriever for each product code, and each
 * process name is checked against the running processes. The matching application names are
 * returned without duplicates, in the order first found. An error returns whatever was found so
 * far instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.InstallerUIBase.InterferingProcesses;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class InterferingProcessHelper
    {
        private static readonly InterferingProcessHelper instance;

        static InterferingProcessHelper()
        {
            instance = new InterferingProcessHelper();
        }

        private InterferingProcessHelper()
        {
        }

        public static InterferingProcessHelper Instance
        {
            get { return instance; }
        }

        public IEnumerable<string> CheckForRunningInterferingProcesses(IEnumerable<string> productCodes)
        {
            var runningInterferingProcesses = new List<string>();
            try
            {
                IEnumerable<InterferingProcessInfo> interferingProcessInfos = GetDistinctInterferingProcessInfos(productCodes);

                foreach (var interferingProcessInfo in interferingProcessInfos)
                {
                    // The name check is needed because several process names can belong to one
                    // application, which should be listed once.
                    if (this.CheckProcessRunning(interferingProcessInfo.ProcessName) && !runningInterferingProcesses.Contains(interferingProcessInfo.ApplicationName))
                    {
                        runningInterferingProcesses.Add(interferingProcessInfo.ApplicationName);
                    }
                }

                return runningInterferingProcesses;
            }
            catch (Exception)
            {
                return runningInterferingProcesses;
            }
        }

        private IEnumerable<InterferingProcessInfo> GetDistinctInterferingProcessInfos(IEnumerable<string> productCodes)
        {
            var allInterferingProcessInfos = new List<InterferingProcessInfo>();

            foreach (var productCode in productCodes)
            {
                allInterferingProcessInfos.AddRange(InterferingProcessRetriever.GetInterferingProcesses(productCode));
            }

            // InterferingProcessInfo defines no equality, so Distinct compares references. It
            // removes entries only when the same cached list is added twice for a repeated product
            // code.
            return allInterferingProcessInfos.Distinct();
        }

        private bool CheckProcessRunning(string processName)
        {
            try
            {
                return Process.GetProcessesByName(processName).Count() > 0;
            }
            catch (Exception)
            {
                // A process list that cannot be read counts as not running.
                return false;
            }
        }
    }
}
