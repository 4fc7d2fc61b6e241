/*
 * Holds a list of interfering processes. Empty returns the same static instance on every call,
 * with a list created once at type initialization, so changes to its list are seen by every user
 * of Empty.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels
{
    public class ProcessClassifier
    {
        public static ProcessClassifier Empty => EmptyProcessClassifier;

        public List<InterferingProcess> InterferingProcesses { get; set; }

        private static readonly ProcessClassifier EmptyProcessClassifier = new ProcessClassifier { InterferingProcesses = new List<InterferingProcess>() };
    }
}
