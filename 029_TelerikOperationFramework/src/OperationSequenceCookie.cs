/*
 * Handle returned by QueueSequence; it exposes the state cookie of each operation and forwards
 * start and cancel requests to the sequence it wraps.
 */
using System.Collections.Generic;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;

namespace Telerik.OperationFramework
{
    public class OperationSequenceCookie : IOperationSequenceCookie
    {
        private readonly List<IOperationStateCookie> cookies;
        private readonly OperationSequence sequence;

        internal OperationSequenceCookie(List<IOperationStateCookie> cookies, OperationSequence sequence)
        {
            this.cookies = cookies;
            this.sequence = sequence;
        }

        public List<IOperationStateCookie> OperationCookies
        {
            // Returns the list passed in at construction, not a copy, so changes made by either
            // side are shared.
            get { return this.cookies; }
        }

        public void StartSequence()
        {
            this.sequence.Start();
        }

        public void CancelSequence()
        {
            this.sequence.CancelSequence();
        }
    }
}
