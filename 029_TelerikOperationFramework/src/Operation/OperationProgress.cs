/*
 * Progress snapshot holding only a message; its private setter keeps it fixed after construction.
 */
namespace Telerik.OperationFramework.Operation
{
    public class OperationProgress
    {
        public OperationProgress(string progressMessage)
        {
            this.ProgressMessage = progressMessage;
        }

        public string ProgressMessage
        {
            get;
            private set;
        }
    }
}
