/*
 * Handle for a whole sequence: exposes each operation's state cookie and starts or cancels the
 * sequence.
 */
using System.Collections.Generic;

namespace Telerik.OperationFramework.Interfaces
{
    public interface IOperationSequenceCookie
    {
        List<IOperationStateCookie> OperationCookies
        {
            get;
        }

        void StartSequence();

        void CancelSequence();
    }
}
