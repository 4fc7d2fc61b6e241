/*
 * Log event written when a session starts. It carries the installer configuration, the machine's
 * id and thumbprint, and the workflow type name.
 */
using Telerik.CommonInstaller.DataModels;
using System;

namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class SessionStart : ILogEvent
    {
        public SessionStart(
            DownloadsInstallerInfo info,
            Guid machineId, 
            string machineThumbprint,
            string workflowType)
        {
            // The machineId argument is stored as MachineGuid. All four values are kept exactly as
            // passed, with no null checks, and cannot be changed afterwards.
            MachineGuid = machineId;
            MachineThumbprint = machineThumbprint;
            InstallerConfiguration = info;
            WorkflowType = workflowType;
        }

        public string WorkflowType { get; private set; }

        public Guid MachineGuid { get; private set; }

        public string MachineThumbprint { get; private set; }

        public DownloadsInstallerInfo InstallerConfiguration { get; private set; }

        public string GetLogType()
        {
            return "SessionStart";
        }
    }
}
