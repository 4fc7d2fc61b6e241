/*
 * Pairs a message for display with a success flag; both are set in the constructor and can be
 * changed only within this assembly.
 */
namespace Telerik.CommonInstaller.Application.Services
{
    public class OperationResult
    {
        public OperationResult(string displayMessage, bool operationSuccessful)
        {
            this.DisplayMessage = displayMessage;
            this.OperationSuccessful = operationSuccessful;
        }

        public string DisplayMessage { get; internal set; }

        public bool OperationSuccessful { get; internal set; }
    }
}
